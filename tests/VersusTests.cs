using System.Linq;
using System.Reflection;
using Donuts.Network;
using NetworkModel;
using Xunit;

namespace Tests
{
	// The versus events: the live rival event (PvpTop, PvpUnitSelect, PvpPreLive, PvpResult) and the team battle
	// event (PerforMatch*), each scene loaded as its button loads it, against the server stand-in.
	public class VersusTests
	{
		static GameServer.PlayerState me
		{
			get { return Game.Server.State.Find(ApiClient.Instance.UserId); }
		}

		// Sends a request as the game's scenes do and steps until it is answered; fails on an error answer.
		static T connect<T>(params IParamElement[] elements) where T : BaseResponse
		{
			Game.Start();
			T res = null;
			Error error = null;
			var req = ApiClient.Instance.MakeRequest<T>(elements);
			req.OnError -= req.DefaultError;
			req.OnSuccess += r => res = r;
			req.OnError += e => error = e;
			SceneManager.Instance.StartCoroutine(req.Connect());
			Host.Player.StepUntil(() => res != null || error != null, 600);
			Assert.True(error == null, error == null ? null : error.errorMessage);
			return res;
		}

		// What PvpTop and its song select keep for the next scenes once a difficulty is tapped (the event status and
		// the chart drawn by livepvp/unit); answers the chart draw.
		static ResPvpLiveChartUnit drawChart()
		{
			var main = connect<ResPvpLiveMain>();
			Player.Instance.SetSession(SessionKey.PvpUserEventStatus, main.pvpEventInfo.userPvPEventStatus);
			var unit = connect<ResPvpLiveChartUnit>(new StringParam<long>("difficulty", 1));
			Player.Instance.SetSession(SessionKey.LiveStageChart, unit.pvpEventChartList.First(c => c.isSelected).chartList);
			return unit;
		}

		// The team battle entry as PerforMatchTeamSelect's team button does it (once per player).
		static void joinTeam(long team)
		{
			if (me.Versus.Team != 0) {
				return;
			}
			var select = Game.Load<PerforMatchTeamSelectManager>(Scene.PerforMatchTeamSelect);
			typeof(PerforMatchTeamSelectManager).GetMethod("connectTeamSelect", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(select, new object[] { team });
			Host.Player.StepUntil(() => me.Versus.Team != 0, 600);
		}

		[Fact]
		public void PvpTopShowsTheEventStars()
		{
			Game.Load<PvpTopManager>(Scene.PvpTop);
			var cp = Player.Instance.EventCP;
			Assert.Equal(MessageID.Holollium, cp.Name);
			Assert.Equal(me.Versus.EventStar, cp.currentNum);
			Assert.Equal(me.Versus.MaxEventStar, cp.maxNum);
		}

		[Fact]
		public void PvpUnitSelectDecidesAUnitAndMeetsARival()
		{
			var draw = drawChart();
			Game.Load<PvpUnitSelectManager>(Scene.PvpUnitSelect, new PvpUnitSelectLoadParameter(draw.timeLimit));
			Assert.True(Host.Player.Tap("decideButton"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.PvpPreLive, 600));
			Assert.NotEqual(0, me.Versus.SessionId);
			Assert.Equal(Player.Instance.GetSession<UserUnit>(SessionKey.LiveStageUnit).userUnitId, me.Versus.UnitId);
		}

		[Fact]
		public void PvpPreLiveKeepsTheMatchSession()
		{
			drawChart();
			var unit = Player.Instance.UserUnitList.First(u => u.ActiveList.Any());
			var chart = Player.Instance.GetSession<Chart>(SessionKey.LiveStageChart);
			var res = connect<ResPvpLivePreparation>(new StringParam<long>("musicId", chart.Master.MusicId), new StringParam<long>("difficulty", chart.Master.Difficulty),
				new StringParam<long>("unitId", unit.userUnitId), new StringParam<long>("commentId", 0));
			Player.Instance.SetSession(SessionKey.LiveStageUnit, unit);
			Player.Instance.SetSession(SessionKey.PvpRival, res.rivalPvpEventStatus);
			Game.Load<PvpPreLiveManager>(Scene.PvpPreLive, new PvpPrepareLoadParameter(res));
			Assert.Equal(me.Versus.SessionId, Player.Instance.GetSession<long>(SessionKey.PvpSessionId));
		}

		[Fact]
		public void PerforMatchEntryReadsTheEventStanding()
		{
			Game.Load<PerforMatchEntryManager>(Scene.PerforMatchEntry);
			var common = Player.Instance.GetSession<ResTeamBattleMain>(SessionKey.PerforMatchCommonData);
			Assert.Equal(me.Versus.Team == 0 ? 3 : 4, common.eventStatus);
			Assert.Equal(me.Versus.Team, common.teamBattleUserStatus.team);
		}

		[Fact]
		public void PerforMatchTeamSelectJoinsATeam()
		{
			joinTeam(4);
			Assert.Contains(me.Versus.Team, new long[] { 3, 4, 5 });
		}

		[Fact]
		public void PerforMatchTopReadsTheTeamAndEnergy()
		{
			joinTeam(4);
			Game.Load<PerforMatchTopManager>(Scene.PerforMatchTop);
			var common = Player.Instance.GetSession<ResTeamBattleMain>(SessionKey.PerforMatchCommonData);
			Assert.Equal(4, common.eventStatus);
			Assert.Equal(me.Versus.EventCp, common.teamBattleUserStatus.eventCp.numPoint);
		}

		[Fact]
		public void PerforMatchBattleSpendsEnergyAndKeepsThePlayStatus()
		{
			joinTeam(4);
			long rival = connect<ResTeamBattleGetAttackList>().teamBattleAttackList.First().userId;
			Game.Load<PerforMatchTopManager>(Scene.PerforMatchTop);
			long cp = me.Versus.EventCp;
			Game.Load<PerforMatchBattleManager>(Scene.PerforMatchBattle, new PerforMatchPreBattleLoadParameters(rival));
			Assert.Equal(cp - 1, me.Versus.EventCp);
			Assert.Equal(me.Versus.Battle.Id, PerforMatchPlayStatus.Instance.BattlePreparation.battleId);
			Assert.True(SaveManager.HasKey(SaveKey.perforMatchStatus));
		}
	}
}
