/*
 * Models the reply after a live battle. It holds event points held and gained, and the event
 * rewards achieved. It also holds the exp and money gained, a level-up flag, the user's new level,
 * exp, money and friend points, and a forced popup.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResLiveBattleResult : BaseResponse
	{
		public static string ApiName = "betalivebattle/result";

		[JsonField]
		public LiveBattleEventResult liveBattleEventResult { get; private set; }

		[JsonField]
		public EventReward[] rewardEventAchieveList { get; private set; }

		[JsonField]
		public long getExp { get; private set; }

		/// <summary>
		/// The server sends this flag; the client does not compare levels here.
		/// </summary>
		[JsonField]
		public bool levelUpFlg { get; private set; }

		[JsonField]
		public long getMoney { get; private set; }

		[JsonField]
		public UserStatusForLiveBattleResult userStatus { get; private set; }

		[JsonField]
		public ForcePopup forcePopup { get; private set; }
	}

	//------------------------------

	public class UserStatusForLiveBattleResult
	{
		[JsonField]
		public long level { get; private set; }

		[JsonField]
		public long exp { get; private set; }

		[JsonField]
		public long money { get; private set; }

		[JsonField]
		public long friendPoint { get; private set; }
	}

	//------------------------------

	public class LiveBattleEventResult
	{
		[JsonField]
		public long userEventPoint { get; private set; }

		[JsonField]
		public long getUserEventPoint { get; private set; }
	}
}
