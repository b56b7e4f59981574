/*
 * Data models that carry a round id and, for each team, its score before and after the round.
 */
using Donuts.Datas;

namespace NetworkModel
{
	public class JackRoundEndAnimation
	{
		[Donuts.Datas.JsonField] public JackTeamRoundInfo[] teamInfoList { get; private set; }
		[Donuts.Datas.JsonField] public long roundId { get; private set; }
	}

	public class JackTeamRoundInfo : IJackTeamRanking
	{
		[Donuts.Datas.JsonField] public long teamId { get; private set; }
		[Donuts.Datas.JsonField] public long prevScore { get; private set; }
		[Donuts.Datas.JsonField] public long nowScore { get; private set; }
	}
}
