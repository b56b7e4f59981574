/*
 * Models the live battle top reply: the rule number, reward and tutorial links, and the user's
 * event points, playable count and next reward.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResLiveBattleTop : BaseResponse
	{
		public static string ApiName = "betalivebattle/top";

		[JsonField]
		public long numRule { get; private set; }

		[JsonField]
		public string rewardUrl { get; private set; }

		[JsonField]
		public string tutorialUrl { get; private set; }

		[JsonField]
		public LiveBattleUserStatus liveBattleUserStatus { get; private set; }
	}

	//------------------------------

	public class LiveBattleUserStatus
	{
		[JsonField]
		public long numEventPoint { get; private set; }

		[JsonField]
		public long playableCount { get; private set; }

		[JsonField]
		public EventReward nextReward { get; private set; }
	}
}
