/*
 * Response model for a battle result in this event, readable through IResBattleResult. It holds
 * the site, win streak, event point total and gain, battle data, team and boost.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResJackBattleUserResult : BaseResponse, IResBattleResult
	{
		public static string ApiName = "jack/battle/user/result";

		[JsonField]
		public long siteId { get; private set; }

		[JsonField]
		public long straightWins { get; private set; }

		[JsonField]
		public long numEventPoint { get; private set; }

		[JsonField]
		public long getEventPoint { get; private set; }

		[JsonField]
		public Battle battle { get; private set; }

		[JsonField]
		public long teamId { get; private set; }

		[JsonField]
		public Boost boost { get; private set; }
	}
}
