/*
 * Models the event top reply. It holds the event status, background, shared menu links, battle
 * start and end times, and the user's team, character and event points. It also holds a pickup
 * team and the ranking data for the event end. The nested types are plain JSON holders with no
 * logic of their own.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResJackTop : JackBaseResponse
	{
		public static string ApiName = "jack/top";

		[JsonField]
		public long eventStatus { get; private set; }

		[JsonField]
		public string backGroundName { get; private set; }

		[JsonField]
		public EventCommonMenu eventCommonMenu { get; private set; }

		[JsonField]
		public long battleStartTime { get; private set; }

		[JsonField]
		public long endTime { get; private set; }

		[JsonField]
		public JackUserStatus jackUserStatus { get; private set; }

		[JsonField]
		public long pickupTeamId { get; private set; }

		[JsonField]
		public JackEventEndAnimation eventEndAnimation { get; private set; }
	}

	//------------------------------

	public class JackEventEndAnimation
	{
		[JsonField]
		public long ranking { get; private set; }

		[JsonField]
		public JackEventEndTeamInfo[] teamInfoList { get; private set; }
	}

	//------------------------------

	public class JackEventEndTeamInfo : IJackTeamRanking
	{
		[JsonField]
		public long teamId { get; private set; }

		[JsonField]
		public long totalScore { get; private set; }
	}

	//------------------------------

	public class JackUserStatus
	{
		[JsonField]
		public JackTopTeamInfo teamInfo { get; private set; }

		[JsonField]
		public long numEventPoint { get; private set; }
	}

	//------------------------------

	public class EventCommonMenu
	{
		[JsonField]
		public string rankingUrl { get; private set; }

		[JsonField]
		public string rewardUrl { get; private set; }

		[JsonField]
		public string storyUrl { get; private set; }

		[JsonField]
		public long numRule { get; private set; }

		[JsonField]
		public bool isPrizeShopReady { get; private set; }
	}

	//------------------------------

	public class JackTopTeamInfo
	{
		[JsonField]
		public long teamId { get; private set; }

		[JsonField]
		public long characterId { get; private set; }
	}
}
