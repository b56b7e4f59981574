/*
 * Reply of shop/result2 after a purchase: updated money, coins with a CoinDetail, the card
 * capacity, and the item records that changed. UserStatusForShopResult reports maxCardNum, the
 * capacity, rather than the number of cards held.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// ショップ購入結果
    /// </summary>
    public class ResShopResult : BaseResponse
    {
        // APIのURL定義
        public static string ApiName = "shop/result2";

        [JsonField]
        public UserStatusForShopResult userStatus { get; private set; }            // プレイヤー情報

        [JsonField]
        public UserItem[] userItemList { get; private set; }           //アイテム情報
    }

    /// <summary>
    /// ユーザー情報
    /// </summary>
    public class UserStatusForShopResult
    {
        [JsonField]
        public long money { get; private set; }                     // お金
        [JsonField]
        public long coin { get; private set; }              // コイン
        [JsonField]
        public CoinDetail coinDetail { get; private set; }              // コイン
        [JsonField]
        public long maxCardNum { get; private set; }             // 最大カード所持数
    }
}
