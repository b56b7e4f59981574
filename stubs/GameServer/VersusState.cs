// Stand-in for the game server's versus-event records (server not available here): a player's standing in the live
// rival event (livepvp/*) and in the team battle event (teambattle/*), in memory.
using System.Collections.Generic;

namespace GameServer
{
	public class VersusState
	{
		// Live rival event: stars spent to play, rating and its class, event points, results (1 win, 2 lose).
		public long EventStar = 5;
		public long MaxEventStar = 5;
		public long EventStarTime;
		public long Rating = 1000;
		// The rating's class as shown (a rank a 500 points, 0 to 4).
		public long RatingClass { get { return System.Math.Min(4, Rating / 500); } }
		public long EventPoint;
		public long StraightWins;
		public readonly List<long> Results = new List<long>();
		// The chart asked for at livepvp/unit and the match begun at livepvp/preparation (0: none).
		public long ChartId;
		public long MusicId;
		public long Difficulty;
		public long SessionId;
		public long UnitId;
		public long UsedStars;

		// Team battle event: the team joined (a card type id, 0: none), energy, points, the event unit (group,
		// position -> user card id) and the battle in progress.
		public long Team;
		public long EventCp = 5;
		public long MaxEventCp = 5;
		public long EventCpTime;
		public long TeamEventPoint;
		public long TeamStraightWins;
		public readonly List<(long Rival, long Result)> TeamResults = new List<(long, long)>();
		public string EventUnitName;
		public readonly SortedDictionary<(int Group, int Position), long> EventUnit = new SortedDictionary<(int, int), long>();
		public TeamBattleState Battle;
	}

	public class TeamBattleState
	{
		public long Id;
		public long RivalId;
		public string RivalName;
		public long RivalTeam;
		// The rival's nine cards in the order they fight: (group, position, card id, atk, hp).
		public readonly List<(int Group, int Position, long CardId, long Atk, long Hp)> RivalCards = new List<(int, int, long, long, long)>();
		// The player's user card ids sent so far, round by round.
		public readonly List<long> PlayerCards = new List<long>();
		public int Round;
		public int WinRounds;
		public int LoseRounds;
		public bool LastVictory;
		public bool Finished;
		public bool ResultReceived;
	}
}
