using System;
using System.Linq;
using Donuts.Network;
using NetworkModel;
using Xunit;

namespace Tests
{
	// The versus events played from their screens, against the server stand-in: the live rival event (PvpTop, its song
	// select, PvpUnitSelect, PvpPreLive, the live, PvpResult) and the team battle event (PerforMatch*). Each test ends
	// back on MyPage.
	public class VersusTests : IDisposable
	{
		public void Dispose()
		{
			Game.ToMyPage();
		}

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

		static void tap(string name)
		{
			Assert.True(Host.Player.Tap(name), "no " + name);
			Host.Player.Step(30);
		}

		static void send(string name, string method)
		{
			Assert.True(Host.Player.Send(name, method), "no " + name + " " + method);
			Host.Player.Step(30);
		}

		// Steps until the scene is on screen with its load finished.
		static void reach(Scene scene)
		{
			Type root = UnityEngine.SceneManagement.SceneManager.SceneTable[scene.ToString()];
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == scene
				&& UnityEngine.Object.FindObjectsOfType<SceneBase>().Any(s => s.DidFinishLoad && s.GetType() == root), 900),
				"not on " + scene + " but " + SceneManager.Instance.LoadingScene + ": " + string.Join(" | ", Host.Player.Texts()));
		}

		// A button (0: yes/OK) of the popup that shows the message, as its button part's tap calls it (the prefab wires
		// Button -> UnitButton.OnClick; the host's `send CanvasButton OnClick`). Error popups of other screens may stand
		// beside it.
		static void popupButton(MessageID message, int index)
		{
			string text = MessageManager.GetRawMessage(message).Split('{')[0];
			UnityEngine.Object.FindObjectsOfType<SimplePopup>().Last(p => p.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text.Contains(text)))
				.GetComponentsInChildren<CanvasButton>().ElementAt(index).OnClick();
			Host.Player.Step(30);
		}

		// Whether a text on screen ends with the message.
		static bool shows(MessageID message)
		{
			return Host.Player.Texts().Any(t => t.EndsWith(MessageManager.GetMessage(message)));
		}

		static string rival
		{
			get { return "Rival " + me.Versus.SessionId; }
		}

		// PvpTop as MyPage's event icon opens it; its start button, then a difficulty (easy) draws a chart and the
		// song select leads on to the unit choice.
		static void toUnitSelect()
		{
			Host.Player.LoadScene("PvpTop");
			reach(Scene.PvpTop);
			tap("startButton");
			tap("difficultyButtons[0]");
			reach(Scene.PvpUnitSelect);
		}

		[Fact]
		public void PvpTopDrawsAChartForTheDifficultyTapped()
		{
			toUnitSelect();
			Assert.Equal(MessageID.Holollium, Player.Instance.EventCP.Name);
			Assert.Equal(me.Versus.EventStar, Player.Instance.EventCP.currentNum);
			Assert.Equal((long)Difficulty.easy, me.Versus.Difficulty);
			var music = MasterBase<LiveMusicMaster>.Load().First(m => m.MusicId == me.Versus.MusicId);
			Assert.Contains("songName: " + music.MusicName, Host.Player.Texts());
		}

		// With no star left the difficulty asks for no chart and offers the stars' shop.
		[Fact]
		public void PvpTopWithoutStarsDrawsNoChart()
		{
			long stars = me.Versus.EventStar;
			me.Versus.EventStar = 0;
			try {
				Host.Player.LoadScene("PvpTop");
				reach(Scene.PvpTop);
				int draws = count("livepvp/unit");
				tap("startButton");
				tap("difficultyButtons[0]");
				Assert.True(shows(MessageID.PvpHololliumShortageWarning));
				Assert.Equal(draws, count("livepvp/unit"));
				// Its second button (cancel) closes it.
				popupButton(MessageID.PvpHololliumShortageWarning, 1);
				Assert.False(shows(MessageID.PvpHololliumShortageWarning));
			} finally {
				me.Versus.EventStar = stars;
			}
		}

		static void toPreLive()
		{
			toUnitSelect();
			tap("decideButton");
			reach(Scene.PvpPreLive);
		}

		[Fact]
		public void PvpUnitSelectDecidesTheUnitAndMeetsARival()
		{
			toPreLive();
			Assert.Equal(Player.Instance.GetSession<UserUnit>(SessionKey.LiveStageUnit).userUnitId, me.Versus.UnitId);
			Assert.Equal(me.Versus.SessionId, Player.Instance.GetSession<long>(SessionKey.PvpSessionId));
			Assert.Contains("userName: " + rival, Host.Player.Texts());
		}

		// The ready button spends the stars chosen and the waiting ends in the live, loaded for the match. A star short of
		// the full count, a Holollium (S) (from the present box) used on the panel fills it, and two stars are chosen:
		// livepvp/start spends the item and counts its star.
		static LiveStageLoadParameter toLive()
		{
			long full = me.Versus.MaxEventStar;
			me.Versus.EventStar = full - 1;
			me.Versus.EventStarTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			Player.Instance.AddItems(Game.Receive(2, 37, 1).userItemList);
			long held = me.Items.Where(i => i.ItemId == 37).Sum(i => i.Num);
			toPreLive();
			// A star button beyond those held takes no tap.
			tap("mePanel/hololliumButtons[" + (full - 1) + "]");
			Assert.Equal(1, UnityEngine.Object.FindObjectOfType<PvpPreLiveHololliumPanel>().UseStarNum);
			tap("mePanel/chargeButton");
			tap("miniButton");
			tap("mePanel/hololliumButtons[1]");
			tap("readyPanel/button");
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.LiveStage, 600));
			Assert.Equal(full - 2, me.Versus.EventStar);
			Assert.Equal(held - 1, me.Items.Where(i => i.ItemId == 37).Sum(i => i.Num));
			return (LiveStageLoadParameter)SceneManager.Instance.LoadParameter;
		}

		// The ready button spends a star and the waiting ends in the live, loaded for the match (nine members). The live
		// plays out (no touch: every note missed) and its end sends the score: livepvp/result decides it against the
		// rival's (lost: rating -20), PvpResult shows both sides, and its tap prompt (its event) shows the event part,
		// then the live's result.
		[Fact]
		public void PvpReadyPlaysTheLiveAndItsEndShowsTheMatch()
		{
			var live = toLive();
			Assert.Equal(LiveType.Pvp, live.Type);
			Assert.Equal(me.Versus.SessionId, live.Data.playId);
			Assert.Equal(9, live.Data.unitMemberList.Length);
			Assert.Equal(me.Versus.EventStar, Player.Instance.EventCP.currentNum);
			long rating = me.Versus.Rating, points = me.EventPoint;
			int matches = me.Versus.Results.Count;
			string name = rival;
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.PvpResult
				&& Host.Player.Texts().Contains("userName: " + name), 3000));
			Assert.Equal(matches + 1, me.Versus.Results.Count);
			Assert.Equal(Math.Max(0, rating - 20), me.Versus.Rating);
			Assert.Equal(points + 50, me.EventPoint);
			Host.Player.Send("OnTapNext");
			Host.Player.Step(30);
			Assert.Contains("name: " + Player.Instance.UserStatus.userName, Host.Player.Texts());
			Host.Player.Send("OnTapNext");
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.LiveStageResult, 600));
			// The live's result taps on through its parts (the chart's achievements of livepvp/unit) to the event's top.
			for (int i = 0; i < 3; i++) {
				Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectsOfType<AdditiveBlinkerBase>().Any(b => b.gameObject.activeInHierarchy), 300));
				Host.Player.Send("OnTapNext");
			}
			reach(Scene.PvpTop);
			// The result's status (copied whole into the player's) keeps the cards held.
			Assert.Equal(me.Cards.Count, Player.Instance.UserStatus.cardNum);
			// With a star spent, the charge menu's small star item asks to be used (or, none held, offers the shop); cancel.
			tap("chargeButton");
			tap("miniButton");
			popupButton(Player.Instance.GetItemNum(37) == 0 ? MessageID.PvpItemShortageWarning : MessageID.PvpItemUseConfirm, 1);
		}

		// The team battle needs an event unit of nine cards of nine idols: the tutorial leaves a player a few, so the
		// player is given one card of each idol it lacks (as a draw would) and logs in again from the title.
		static void nineIdols()
		{
			if (Player.Instance.UserCardList.Select(c => c.Master.FacialImageId).Distinct().Count() >= 9) {
				return;
			}
			foreach (var card in MasterBase<CardMaster>.Load().GroupBy(c => c.FacialImageId).Select(g => g.First())) {
				if (me.Cards.All(c => MasterBase<CardMaster>.Load().First(m => m.CardId == c.CardId).FacialImageId != card.FacialImageId)) {
					Game.Server.State.AddCard(me, card.CardId, (card.DefaultHp, card.DefaultAttack));
				}
			}
			Host.Player.LoadScene("Title");
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.Title, 600));
			Host.Player.Send("OnFadeComplete");
			tap("startButton");
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.MyPage, 900));
		}

		// The entry screen's start button opens the team choice; a team's button asks to join it and yes joins.
		static void joinTeam(int button)
		{
			Host.Player.LoadScene("PerforMatchEntry");
			reach(Scene.PerforMatchEntry);
			tap("startButton");
			reach(Scene.PerforMatchTeamSelect);
			tap("typeButtons[" + button + "]/button");
			Assert.Contains(Host.Player.Texts(), t => t.Contains(MessageManager.GetRawMessage(MessageID.PerforMatchTeamSelectConfirm).Split('{')[0]));
			popupButton(MessageID.PerforMatchTeamSelectConfirm, 0);
			reach(Scene.PerforMatchEntry);
		}

		// To the event's top: in a team, with the event unit decided (the first time the start button leads to the unit
		// screen, whose auto edit fills the unit and decide sends it).
		static void toTop()
		{
			nineIdols();
			if (me.Versus.Team == 0) {
				joinTeam(1);
			} else {
				Host.Player.LoadScene("PerforMatchEntry");
				reach(Scene.PerforMatchEntry);
			}
			tap("startButton");
			if (Player.Instance.UserEventUnitList[0].GetLeader() == null) {
				reach(Scene.PerforMatchUnit);
				tap("autoEditBtn");
				tap("decideBtn");
			}
			reach(Scene.PerforMatchTop);
		}

		[Fact]
		public void PerforMatchEntryJoinsTheTeamChosen()
		{
			// Out of the team again on the server, so that the choice is made here whichever test ran first.
			me.Versus.Team = 0;
			joinTeam(2);
			Assert.Equal(5, me.Versus.Team);
			Assert.Equal(5, Player.Instance.GetSession<ResTeamBattleMain>(SessionKey.PerforMatchCommonData).teamBattleUserStatus.team);
		}

		// The top's unit button opens the event unit; auto edit fills the nine slots with one card an idol and decide
		// sends them (teambattle/unit/edit), then goes back to the top.
		[Fact]
		public void PerforMatchUnitDecidesTheAutoEditedUnit()
		{
			toTop();
			int edits = count("teambattle/unit/edit");
			tap("unitButton");
			reach(Scene.PerforMatchUnit);
			tap("autoEditBtn");
			tap("decideBtn");
			reach(Scene.PerforMatchTop);
			Assert.Equal(edits + 1, count("teambattle/unit/edit"));
			var ids = me.Versus.EventUnit.Values.ToList();
			Assert.Equal(9, ids.Count(id => id != 0));
			Assert.Equal(9, ids.Select(id => me.Cards.First(c => c.UserCardId == id).CardId)
				.Select(id => MasterBase<CardMaster>.Load().First(m => m.CardId == id).FacialImageId).Distinct().Count());
			Assert.Equal(ids.OrderBy(id => id), Player.Instance.UserEventUnitList[0].ActiveList.Select(c => c.userCardId).OrderBy(id => id));
		}

		// The top shows the energy gauge (a lit image a point) and the status panel; the menu opens the other panels.
		[Fact]
		public void PerforMatchTopShowsTheEnergyAndItsMenu()
		{
			toTop();
			Assert.Equal(me.Versus.EventCp, Player.Instance.EventCP.currentNum);
			Assert.Equal(me.Versus.EventCp, UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Image>().Count(i => i.name.StartsWith("gauges[") && i.enabled));
			Assert.Contains("rewardText: G × 1000", Host.Player.Texts());
			tap("menuButton");
			tap("panelButtons[3]");
			Host.Player.Step(30);
			var rank = UnityEngine.Object.FindObjectOfType<PerforMatchRankPanel>();
			Assert.True(rank.isShow && rank.gameObject.activeInHierarchy);
		}

		// With no energy left the next button warns and stays on the top.
		[Fact]
		public void PerforMatchTopWithoutEnergyStays()
		{
			long cp = me.Versus.EventCp;
			me.Versus.EventCp = 0;
			try {
				toTop();
				tap("nextButton");
				Assert.True(shows(MessageID.PerforMatchEnergyShortage));
				Assert.Equal(Scene.PerforMatchTop, SceneManager.Instance.LoadingScene);
				popupButton(MessageID.PerforMatchEnergyShortage, 0);
				Assert.False(shows(MessageID.PerforMatchEnergyShortage));
			} finally {
				me.Versus.EventCp = cp;
			}
		}

		// The top's next button lists the rivals (teambattle/attack/list); the first one's node (its tap event) asks to
		// fight and OK begins the battle (teambattle/preparation: an energy point spent).
		static void toBattle()
		{
			toTop();
			tap("nextButton");
			reach(Scene.PerforMatchAttackSelect);
			send("0", "OnTap");
			popupButton(MessageID.PerforMatchEnemySelectConfirm, 0);
			reach(Scene.PerforMatchBattle);
		}

		// A battle left unfinished is saved for Title to offer resuming it; the other tests' Title should not see it.
		static void dropSavedBattle()
		{
			SaveManager.DeleteKey(SaveKey.perforMatchStatus);
			SaveManager.Save();
		}

		[Fact]
		public void PerforMatchAttackSelectBeginsABattleWithTheRivalTapped()
		{
			toTop();
			long cp = me.Versus.EventCp;
			tap("nextButton");
			reach(Scene.PerforMatchAttackSelect);
			var rivals = Host.Player.Texts().Where(t => t.StartsWith("userName: CPU ")).ToList();
			Assert.Equal(2, rivals.Count);
			send("0", "OnTap");
			var first = me.Versus.Battle;
			string team = CardTypeMaster.GetByPK(rivalTeam(rivals[0])).TypeName;
			Assert.Contains("Text: " + MessageManager.GetMessage(MessageID.PerforMatchEnemySelectConfirm, team, rivals[0].Substring("userName: ".Length)), Host.Player.Texts());
			popupButton(MessageID.PerforMatchEnemySelectConfirm, 0);
			reach(Scene.PerforMatchBattle);
			Assert.NotSame(first, me.Versus.Battle);
			Assert.Equal(cp - 1, me.Versus.EventCp);
			Assert.Equal("userName: " + me.Versus.Battle.RivalName, rivals[0]);
			Assert.Contains("userName: " + me.Versus.Battle.RivalName, Host.Player.Texts());
			Assert.Equal(me.Versus.Battle.Id, PerforMatchPlayStatus.Instance.BattlePreparation.battleId);
			dropSavedBattle();
		}

		// A computer rival's team, from its name ("CPU 4").
		static long rivalTeam(string text)
		{
			return long.Parse(text.Substring(text.LastIndexOf(' ') + 1));
		}

		// The round's result part: once shown (its show event), a tap on the screen plays the turns; both sides' HP
		// left after the last turn are shown.
		static void playTurns()
		{
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectsOfType<PerforMatchBattleEndPhase>().Any(p => p.gameObject.activeInHierarchy), 900));
			send("phaseList[2]", "OnShow");
			tap("tapToSkip");
			var last = PerforMatchPlayStatus.Instance.FightData.turnList.Last();
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("remainingHp: " + last.userHp) && Host.Player.Texts().Contains("remainingHp: " + last.enemyHp), 600));
		}

		// A round: the three cards of a group are tapped in order and the start button fights with them; its animation
		// plays (the cut-ins on their frames, the result part's show and end by their events) and a tap goes on.
		static long[] playRound(int group)
		{
			var cards = new long[3];
			for (int i = 0; i < 3; i++) {
				tap("playerUnitPanel/unitGroups[" + group + "]/UnitCards[" + i + "]/button");
				cards[i] = Player.Instance.UserEventUnitList[0].GetCardFromPosition(group + 1, i + 1).userCardId;
			}
			tap("startBtn");
			reach(Scene.PerforMatchBattleAnimation);
			playTurns();
			send("phaseList[2]", "OnFinishAllAnimation");
			tap("tapToNext");
			return cards;
		}

		[Fact]
		public void PerforMatchBattleFightsWithTheCardsTappedAndShowsTheRound()
		{
			toBattle();
			var battle = me.Versus.Battle;
			tap("playerUnitPanel/unitGroups[0]/UnitCards[0]/button");
			tap("playerUnitPanel/unitGroups[0]/UnitCards[1]/button");
			tap("playerUnitPanel/unitGroups[0]/UnitCards[2]/button");
			tap("startBtn");
			reach(Scene.PerforMatchBattleAnimation);
			var unit = Player.Instance.UserEventUnitList[0];
			Assert.Equal(Enumerable.Range(1, 3).Select(p => unit.GetCardFromPosition(1, p).userCardId), battle.PlayerCards);
			// The cut-ins show the cards fighting, the player's first.
			string name = MasterBase<CardMaster>.Load().First(m => m.CardId == me.Cards.First(c => c.UserCardId == battle.PlayerCards[0]).CardId).CardName;
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("playerCardName: " + name), 300));
			playTurns();
			// The fighters' cards (three a side) show their faces in their icons (the texture loaded, not the blank's).
			Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<PerforMatchBattleAnimationResultCard>().Count(c => c.GetComponentsInChildren<UnityEngine.UI.Image>().Any(i => i.name == "image" && i.sprite.texture.name != "image")));
			send("phaseList[2]", "OnFinishAllAnimation");
			tap("tapToNext");
			reach(battle.Finished ? Scene.PerforMatchBattleResult : Scene.PerforMatchBattle);
			dropSavedBattle();
		}

		// Rounds until the battle is decided, then the result (teambattle/result, once): points and money come back,
		// the saved battle is dropped, and the tap prompt leads back to the top.
		[Fact]
		public void PerforMatchBattleResultTakesTheFinishedBattle()
		{
			toBattle();
			var battle = me.Versus.Battle;
			// Just below a reward's border, which the battle's points cross.
			long border = (me.Versus.TeamEventPoint / 1000 + 1) * 1000;
			me.Versus.TeamEventPoint = border - 1;
			for (int group = 0; !battle.Finished; group++) {
				playRound(group);
			}
			reach(Scene.PerforMatchBattleResult);
			Assert.True(battle.ResultReceived);
			// The first computer rival is a new unit's match: two rounds won.
			Assert.Equal(2, battle.WinRounds);
			Assert.False(SaveManager.HasKey(SaveKey.perforMatchStatus));
			Assert.Equal(me.Money, Player.Instance.UserStatus.money);
			Assert.Contains(me.Presents, x => x.Message == "Team battle: " + border + " points");
			Host.Player.Send("OnTapNext");
			reach(Scene.PerforMatchTop);
		}
	}
}
