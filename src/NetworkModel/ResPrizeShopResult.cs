/*
 * Describes the reply of prizeshop/result after a prize purchase. It holds a level-up flag, an
 * isPresentBox flag, the player's status, arrays of granted cards, potentials, items and
 * ornaments, a refreshed PrizeCategory list and random RewardItem rewards. UserStatusForPrizeShop
 * extends UserStatusForPointChange and adds level, experience and balances.
 */
using NetworkModel;
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	/// <summary>
	/// プライズアイテム購入結果
	/// </summary>
	public class ResPrizeShopResult : BaseResponse
	{
		// APIのURL定義
		public static string ApiName = "prizeshop/result";

		/// <summary>
		/// This is read-only to callers like every member here; the multi-line property layout
		/// behaves the same as the single-line ones.
		/// </summary>
		[JsonField]
		public bool levelUpFlg {
			get;
			private set;
		}

		[JsonField]
		public UserStatusForPrizeShop userStatus {
			get;
			private set;
		}

		[JsonField]
		public UserCard[] userCardList {
			get;
			private set;
		}

		[JsonField]
		public UserCardPotential[] userCardPotential {
			get;
			private set;
		}

		[JsonField]
		public UserItem[] userItemList {
			get;
			private set;
		}

		[JsonField]
		public UserOrnament[] userOrnamentList {
			get;
			private set;
		}

		[JsonField]
		public bool isPresentBox {
			get;
			private set;
		}

		/// <summary>
		/// Uses the same PrizeCategory type as ResPrizeShopMain, so the tab data comes back in the
		/// same shape after a purchase.
		/// </summary>
		[JsonField]
		public PrizeCategory[] prizeCategoryList { get;private set; } // プライズカテゴリリスト

		[JsonField]
		public RewardItem[] randomReward { get;private set; } // ランダム報酬
	}

    /// <summary>
    /// ユーザー情報
    /// </summary>
    public class UserStatusForPrizeShop : UserStatusForPointChange
    {
        [JsonField]
        public long level { get; private set; } //  Lv
        [JsonField]
        public long maxFriendNum { get; private set; } //  最大フレンドの数
        [JsonField]
        public long exp { get; private set; }        // 現在の経験値
        [JsonField]
        public long money { get; private set; }        // お金
        [JsonField]
        public long friendPoint { get; private set; }        // フレンドポイント
        [JsonField]
        public long cardNum { get; private set; }        // カード所持数
        [JsonField]
        public long nextLvExp { get; private set; }        // 次レベルまでの経験値
        [JsonField]
        public long seventhPoint { get; private set; }      // 7thポイント
        [JsonField]
        public long consumableEventPoint { get; private set; }  //   消費イベントポイント
    }

}
