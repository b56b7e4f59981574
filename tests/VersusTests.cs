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

		// The API paths the server stand-in has answered, newest last.
		static readonly System.Collections.Generic.List<string> requests = new System.Collections.Generic.List<string>();

		static VersusTests()
		{
			Game.Server.Log += line => { lock (requests) { requests.Add(line); } };
		}

		static int count(string path)
		{
			lock (requests) {
				return requests.Count(l => l.StartsWith("POST /" + path + " -> 200") || l.StartsWith("GET /" + path + " -> 200"));
			}
		}

		static bool requested(string path)
		{
			return count(path) > 0;
		}

		// Taps the button that a scene part holds (a field path from the manager), as the player's tap does.
		static void tap(object owner, params string[] fields)
		{
			object o = owner;
			foreach (string f in fields) {
				o = o.GetType().GetField(f, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
			}
			((UnityEngine.UI.Button)o).onClick.Invoke();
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
			// The draw goes round the difficulty's charts; only the first song's chart data ships (M01.json).
			ResPvpLiveChartUnit unit;
			do {
				unit = connect<ResPvpLiveChartUnit>(new StringParam<long>("difficulty", 1));
			} while (unit.pvpEventChartList.First(c => c.isSelected).chartList.Master.MusicId != 1);
			Player.Instance.SetSession(SessionKey.LiveStageChart, unit.pvpEventChartList.First(c => c.isSelected).chartList);
			return unit;
		}

		// The team battle entry as the player makes it: the entry screen's start button opens the team choice, whose
		// team button joins and goes back (once per player).
		static void joinTeam(long team)
		{
			if (me.Versus.Team != 0) {
				return;
			}
			Game.Load<PerforMatchEntryManager>(Scene.PerforMatchEntry);
			var select = Game.Load<PerforMatchTeamSelectManager>(Scene.PerforMatchTeamSelect);
			int mains = count("teambattle/main");
			typeof(PerforMatchTeamSelectManager).GetMethod("connectTeamSelect", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(select, new object[] { team });
			// Back on the entry screen once it has asked for the event again (and taken the answer).
			Host.Player.StepUntil(() => count("teambattle/main") > mains, 600);
			Host.Player.Step(30);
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

		// The unit choice shows the chart drawn; it stops at the chart's type sprites (scene content).
		[Fact]
		public void PvpUnitSelectShowsTheChartDrawn()
		{
			var draw = drawChart();
			Game.Load<PvpUnitSelectManager>(Scene.PvpUnitSelect, new PvpUnitSelectLoadParameter(draw.timeLimit));
			var chart = draw.pvpEventChartList.First(c => c.isSelected).chartList;
			Assert.Contains("songName: " + chart.MusicMaster.MusicName, Host.Player.Texts());
		}

		// A match against a computer rival for the first active unit, as the unit choice's decide button asks for it.
		static ResPvpLivePreparation meetRival()
		{
			drawChart();
			var unit = Player.Instance.UserUnitList.First(u => u.ActiveList.Any());
			var chart = Player.Instance.GetSession<Chart>(SessionKey.LiveStageChart);
			var res = connect<ResPvpLivePreparation>(new StringParam<long>("musicId", chart.Master.MusicId), new StringParam<long>("difficulty", chart.Master.Difficulty),
				new StringParam<long>("unitId", unit.userUnitId), new StringParam<long>("commentId", 0));
			Player.Instance.SetSession(SessionKey.LiveStageUnit, unit);
			Player.Instance.SetSession(SessionKey.PvpRival, res.rivalPvpEventStatus);
			return res;
		}

		// The pre-live screen keeps the match; its ready button starts the live, spending a star.
		[Fact]
		public void PvpPreLiveKeepsTheMatchAndReadyStartsTheLive()
		{
			var res = meetRival();
			var m = Game.Load<PvpPreLiveManager>(Scene.PvpPreLive, new PvpPrepareLoadParameter(res));
			Assert.Equal(me.Versus.SessionId, Player.Instance.GetSession<long>(SessionKey.PvpSessionId));
			long stars = me.Versus.EventStar;
			tap(m, "readyPanel", "button");
			Assert.True(Host.Player.StepUntil(() => me.Versus.EventStar < stars, 600));
			Assert.Equal(stars - 1, me.Versus.EventStar);
			Host.Player.Step(5);
			Assert.Equal(me.Versus.EventStar, Player.Instance.EventCP.currentNum);
		}

		// The result screen sends the live's score for the match: a score above the rival's wins and raises the rating.
		[Fact]
		public void PvpResultSendsTheScoreAndTheMatchIsWon()
		{
			var res = meetRival();
			var start = connect<ResPvpLiveStart>(new StringParam<long>("SessionId", res.SessionId), new StringParam<long>("useNumEventStar", 1));
			long rating = me.Versus.Rating, score = (res.rivalPvpEventStatus.rating) * 100 + 1;
			var param = new PvpResultLoadParameter(start.unitMemberList, null, () => {
				var d = new DefaultParam();
				d.AddParam(new StringParam<long>("SessionId", res.SessionId));
				d.AddParam(new StringParam<long>("score", score));
				return d;
			});
			var m = Game.Load<PvpResultManager>(Scene.PvpResult, param);
			var data = typeof(PvpResultManager).GetField("data", BindingFlags.Instance | BindingFlags.NonPublic);
			Assert.True(Host.Player.StepUntil(() => data.GetValue(m) != null, 600));
			Assert.Equal(MatchResult.Win, ((PvpResultManager.Data)data.GetValue(m)).MatchResult);
			Assert.Equal(rating + 20, me.Versus.Rating);
			Assert.Equal(1, me.Versus.Results.Last());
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
		public void PerforMatchTeamSelectJoinsATeamAndGoesBack()
		{
			// Out of the team again on the server, so that the choice is made here whichever test ran first.
			me.Versus.Team = 0;
			joinTeam(5);
			Assert.Equal(5, me.Versus.Team);
			Assert.Equal(Scene.PerforMatchEntry, SceneManager.Instance.LoadingScene);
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
			dropSavedBattle();
		}

		[Fact]
		public void PerforMatchAttackSelectAsksForTheRivals()
		{
			joinTeam(4);
			Game.Load<PerforMatchAttackSelectManager>(Scene.PerforMatchAttackSelect);
			Assert.True(requested("teambattle/attack/list"));
		}

		// The event unit screen loads with its parameter; it stops at once at the team's type icon (scene content).
		[Fact]
		public void PerforMatchUnitLoadsWithItsParameter()
		{
			joinTeam(4);
			Game.Load<PerforMatchTopManager>(Scene.PerforMatchTop);
			Game.Load<PerforMatchUnitManager>(Scene.PerforMatchUnit, new PerforMatchUnitLoadParameters(false));
			Assert.Equal(Scene.PerforMatchUnit, SceneManager.Instance.LoadingScene);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PerforMatchUnitManager>());
		}

		// A battle begun from the attack list: rival, battle id and the play status kept.
		static ResTeamBattlePreparation beginBattle()
		{
			joinTeam(4);
			long rival = connect<ResTeamBattleGetAttackList>().teamBattleAttackList.First().userId;
			Game.Load<PerforMatchTopManager>(Scene.PerforMatchTop);
			Game.Load<PerforMatchBattleManager>(Scene.PerforMatchBattle, new PerforMatchPreBattleLoadParameters(rival));
			return PerforMatchPlayStatus.Instance.BattlePreparation;
		}

		// A battle left unfinished is saved for Title to offer resuming it; the other tests' Title should not see it.
		static void dropSavedBattle()
		{
			SaveManager.DeleteKey(SaveKey.perforMatchStatus);
			SaveManager.Save();
		}

		// One round as the battle's start button sends it (0, then three user cards) and keeps its answer.
		static long[] fight(long battleId, long[] userCardIds)
		{
			var ids = new long[] { 0 }.Concat(userCardIds).ToArray();
			var res = connect<ResTeamBattleFight>(new StringParam<long>("battleId", battleId), new ListParam<long>("selectOrderList", ids));
			PerforMatchPlayStatus.Instance.UpdateFightData(res);
			return ids;
		}

		// The animation scene takes the cards chosen, in order, for the player's side.
		[Fact]
		public void PerforMatchBattleAnimationTakesTheCardsChosen()
		{
			var prep = beginBattle();
			var cards = Player.Instance.UserCardList.Take(3).Select(c => c.userCardId).ToArray();
			var ids = fight(prep.battleId, cards);
			var m = Game.Load<PerforMatchBattleAnimationManager>(Scene.PerforMatchBattleAnimation, new PerforMatchBattleAnimationLoadParameter(ids));
			Assert.Equal(1, me.Versus.Battle.Round);
			Assert.Equal(cards.Select(id => Player.Instance.UserCardList.First(c => c.userCardId == id).cardId), m.BattlePlayer.CardList.Select(c => (long)c.Master.CardId));
			dropSavedBattle();
		}

		// A finished battle's result: the saved play status is dropped and the player's money is the server's.
		[Fact]
		public void PerforMatchBattleResultReceivesTheResultOnce()
		{
			var prep = beginBattle();
			var p = me;
			while (p.Cards.Count < 9) {
				Game.Server.State.AddCard(p, p.Cards[0].CardId, (p.Cards[0].Hp, p.Cards[0].Atk));
			}
			var battle = p.Versus.Battle;
			for (int round = 0; !battle.Finished; round++) {
				fight(prep.battleId, p.Cards.Skip(round * 3).Take(3).Select(c => c.UserCardId).ToArray());
			}
			Game.Load<PerforMatchBattleResultManager>(Scene.PerforMatchBattleResult);
			Assert.True(Host.Player.StepUntil(() => battle.ResultReceived, 600));
			Host.Player.Step(5);
			Assert.False(SaveManager.HasKey(SaveKey.perforMatchStatus));
			Assert.Equal(p.Money, Player.Instance.UserStatus.money);
		}
	}
}
