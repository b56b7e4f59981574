/*
 * Models the shop/main2 reply: regular ShopCategory tabs holding ShopItem products, a flag and a
 * list for the limited-time shop, and a flag for special sales. ShopCategory and ShopLimitedItem
 * each override MenuPath to pass their own path field to a menu base class. ShopLimitedItem also
 * supplies banner and web view paths for its GachaLikeItem base.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel {
	/// <summary>
	/// ショップ：メインリスト
	/// </summary>
	public class ResShopMain : BaseResponse
	{
        // APIのURL定義
        public static string ApiName = "shop/main2";
        [JsonField]
        public ShopCategory[] shopCategoryList //通常ショップの商品リスト
        {
            get;
            private set;
        }
        [JsonField]
        public bool isLimitedShop //期間限定ショップ開催フラグ
        {
            get;
            private set;
        }
        [JsonField]
        public ShopLimitedItem[] shopLimitedItemList //期間限定ショップ商品の商品リスト
        {
            get;
            private set;
        }
        [JsonField]
        public bool isSale //特別販売商品あるか
        {
            get;
            private set;
        }
	}

	/// <summary>
	/// ショップカテゴリリスト
	/// </summary>
	public class ShopCategory : TabListMenuData
	{
        [JsonField]
        public long shopCategory { get; private set; }  // ショップカテゴリID
        [JsonField]
        public string menuButtonPath_normal { get; private set; }  // メニューボタンパス
        [JsonField]
        public ShopItem[] shopItemList { get; private set; }  // アイテムのリスト

        /// <summary>
        /// Returns menuButtonPath_normal, so the TabListMenuData base reports the same button path
        /// the response gave.
        /// </summary>
        public override string MenuPath
        {
            get { return menuButtonPath_normal; }
        }
	}


    /// <summary>
    /// ショップ商品情報
    /// </summary>
    public class ShopItem
    {
        [JsonField]
        public long shopItemId { get; private set; }  // 販売商品ID
        /// <summary>
        /// IDs of the goods handed out for one purchase; a single ShopItem can hand out several.
        /// </summary>
        [JsonField]
        public long[] saleItemList { get; private set; }  // 配布商品リスト
        [JsonField]
        public long supplyCount { get; private set; }  // 販売在庫数
        [JsonField]
        public string[] extraInfo { get; private set; }  // 特記事項
    }

	//期間限定ショップ商品
	public class ShopLimitedItem : GachaLikeItem
	{
        [JsonField]
        public long shopItemId { get; private set; }                  // 販売商品ID
        [JsonField]
        public string name { get; private set; }                      // 商品名
        [JsonField]
        public long salesTimeLimit { get; private set; }              // 販売期限
        [JsonField]
        public string menuButtonPath_normal { get; private set; }     // メニューボタンパス
        [JsonField]
        public string bannerPath_normal { get; private set; }         // バナーパス
        /// <summary>
        /// canBuy and price come straight from the response; nothing here checks the price against
        /// the player's balance.
        /// </summary>
        [JsonField]
        public bool canBuy { get; private set; }                      // 販売可能かどうか
        [JsonField]
        public long price { get; private set; }                      // 価格
        

        public override string MenuPath { get { return menuButtonPath_normal; } }

        public override string BannerPath { get { return bannerPath_normal; } }

        /// <summary>
        /// Unlike the other two overrides, this returns the same fixed string for every limited
        /// item instead of a value from the response.
        /// </summary>
        public override string WebViewButtonPath { get { return "ltdshop_content_info"; } }
    }
}
