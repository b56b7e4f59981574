using System;
using System.Collections.Generic;
using System.Linq;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Lives and live battles, played from the screen as the host's commands do: taps, sends (a clip's event, or a
	// prefab's button wired to a method) and touches at the music's time.
	public class LivesTests : IDisposable
	{
		// Each test ends back on MyPage, where the game's start leaves the next test.
		public void Dispose()
		{
			InputBlocker.Instance.ForceRelease();
			SceneManager.Instance.LoadScene(Scene.MyPage);
			Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.MyPage && Host.Player.Buttons().Contains("present"), 300);
		}

		static bool downloaded;

		// The resources on the device as the Download scene leaves them (the lives' music among them), then MyPage.
		static void Download()
		{
			Game.Start();
			if (downloaded)
			{
				return;
			}
			SceneManager.Instance.LoadScene(Scene.Download);
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("Text: Download Complete"), 600));
			downloaded = true;
			Game.ToMyPage();
		}

		static void Tap(string name)
		{
			Assert.True(Host.Player.Tap(name), "no button " + name);
		}

		// Steps until the newest T has finished its load (a scene's manager) and cond holds for it; answers it.
		static T Until<T>(Func<T, bool> cond = null) where T : MonoBehaviour
		{
			T found = null;
			Assert.True(Host.Player.StepUntil(() => (found = UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault()) != null
				&& (!(found is SceneBase scene) || scene.DidFinishLoad) && (cond == null || cond(found)), 900), "no " + typeof(T).Name);
			return found;
		}

		static GameServer.PlayerState Me
		{
			get { return Game.Server.State.Find(ApiClient.Instance.UserId); }
		}

		// A live takes its chart's stamina, which the classes before may have spent (a user battle takes the main unit's
		// cost): the player has rested, as the stamina's recovery over time fills it.
		static void Rest()
		{
			var state = Game.Server.State;
			lock (state)
			{
				Me.Stamina = Me.MaxStamina;
				Me.StaminaTime = Game.Server.Now();
			}
		}

		// From MyPage to the live select, then the banner (a live the server holds).
		static void ToLiveSelectBanner(int banner)
		{
			Download();
			Tap("liveStage");
			Until<LiveSelectManager>();
			Tap("banners[" + banner + "]");
		}

		// On song select: the picked chart node's tap (its prefab wires the node's button to ChartNode.OnTap), then the
		// first guest; answers the guest's name as the guest list shows it.
		static string ChooseChartAndGuest()
		{
			Assert.True(Host.Player.Send("nodeBase(Clone)", "OnTap"));
			Until<GuestSelectManager>();
			string guest = Host.Player.Texts().First(t => t.StartsWith("friendName: ")).Substring("friendName: ".Length);
			Tap("0");
			Until<LiveStageUnitSelectManager>();
			return guest;
		}

		// The lives' banner, a chart by its difficulty tab, the first guest: the unit screen; answers the guest's name.
		static string ToUnitSelect(int difficulty)
		{
			Rest();
			ToLiveSelectBanner(0);
			Until<SongSelectManager>();
			ChooseDifficulty(difficulty);
			return ChooseChartAndGuest();
		}

		// Song select's difficulty tab: the tab of the difficulty shown already takes no tap; another's brings that
		// difficulty's charts.
		static void ChooseDifficulty(int difficulty)
		{
			string name = "difficultyButtons[" + difficulty + "]";
			if (UnityEngine.Object.FindObjectsOfType<DifficultyButton>().First(b => b.name == name).GetComponentInChildren<UnityEngine.UI.Button>().interactable)
			{
				var before = UnityEngine.Object.FindObjectsOfType<ChartNode>();
				Tap(name);
				Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectsOfType<ChartNode>().Any(n => !before.Contains(n) && n.IsPickuped), 300));
			}
		}

		// The chart picked on song select, with the first guest, is played (chart chartId) to its result.
		static void PlaysTheChart(long chartId)
		{
			ChooseChartAndGuest();
			StartLive();
			GameServer.LivePlayState play = Me.Lives.Last();
			Assert.Equal(chartId, play.ChartId);
			Until<LiveStageResultManager>();
			Assert.True(play.Finished);
		}

		// The unit screen's start: answers the live once its music plays.
		static LiveStageManager StartLive()
		{
			Tap("start");
			var live = Until<LiveStageManager>();
			Assert.True(Host.Player.StepUntil(() => SoundManager.Instance.IsPlaying && SoundManager.Instance.Time > 0f, 600));
			return live;
		}

		// Whether an active object of that name is on screen.
		static bool Shown(string name)
		{
			return UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == name && t.gameObject.activeInHierarchy);
		}

		// The result's tap once its prompt blinks (a part has finished showing): the screen's button, which the scene wires
		// to OnTapNext.
		static void TapToNext()
		{
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectsOfType<AdditiveBlinkerBase>().Any(b => b.gameObject.activeInHierarchy), 300));
			Assert.True(Host.Player.Send("OnTapNext"));
		}

		static void Touch(bool left, float at)
		{
			Assert.False(float.IsNaN(Host.Player.Touch(left, at)), "the music did not reach " + at);
		}

		// Whether the newest active button of that name takes a tap.
		static bool Interactable(string name)
		{
			return UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().Last(b => b.name == name && b.gameObject.activeInHierarchy).interactable;
		}

		// The number that the digit images of that name show (their sprites, "4a_tex_N_30_bl").
		static string Digits(string name)
		{
			return string.Concat(UnityEngine.Object.FindObjectsOfType<ImageString>().First(i => i.name == name).Images.Where(i => i.gameObject.activeSelf).Select(i => i.sprite.name.Split('_')[2]));
		}


		// The live select offers a banner a live the server holds, each leading to its screen, and the idle list.
		[Fact]
		public void LiveSelectBannersLeadToTheirLives()
		{
			var scenes = new[] { Scene.SongSelect, Scene.MultiPanicLiveTop, Scene.CardLimitedLiveTop, Scene.NextNumberLiveTop, Scene.LiveBattleTop };
			for (int i = 0; i < scenes.Length; i++)
			{
				ToLiveSelectBanner(i);
				Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == scenes[i], 300), scenes[i] + " not reached");
				Game.ToMyPage();
			}
			// Song select's header (NewReturner) leads back to the live select.
			ToLiveSelectBanner(0);
			Until<SongSelectManager>();
			Assert.True(Shown("selectablePanicTuneButton"));
			Tap("backButton");
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.LiveSelect, 300));
			Until<LiveSelectManager>();
			Tap("goIdleList");
			Assert.Equal(Scene.IngCharacterSelect, SceneManager.Instance.LoadingScene);
		}

		// A live chosen on song select (easy tab), with a guest and the unit picked up (the one chosen for the last live, a
		// versus live's too, else the first with cards): live/start gets them; the notes come on the music's time and
		// touches are judged by how far they are from the note (on time: Perfect; 0.12 s late: Good; 0.075 s early: Great;
		// none: Miss) and scored from the group's appeal; at the music's end the result is sent.
		[Fact]
		public void ALiveChosenOnSongSelectIsJudgedAndSent()
		{
			Download();
			var last = global::Player.Instance.GetSession<UserUnit>(SessionKey.LiveStageUnit);
			var units = global::Player.Instance.UserUnitList.Where(u => u.ActiveList.Any()).ToList();
			UserUnit unit = units.FirstOrDefault(u => last != null && u.userUnitId == last.userUnitId) ?? units[0];
			string guest = ToUnitSelect(1);
			Assert.Contains("songTitle: First Step", Host.Player.Texts());
			Assert.Contains("unitName: " + Me.Units.Single(u => u.Id == unit.userUnitId).Name, Host.Player.Texts());
			var live = StartLive();
			GameServer.LivePlayState play = Me.Lives.Last();
			Assert.Equal(1, play.ChartId);
			Assert.Equal(guest, Game.Server.State.Players.Concat(Game.Server.State.GuestUsers).Concat(Game.Server.State.Rivals).First(p => p.Id == play.GuestUserId).Name);
			Assert.Equal(unit.userUnitId, play.UnitId);
			// Chart M01, easy: notes at 2.0 (left), 2.5 (right), 3.0 (left), 3.5 (right), 4.0 (left), 4.5 s (right).
			Touch(true, 2.0f);
			Touch(false, 2.5f);
			Touch(true, 3.12f);
			Touch(true, 4.0f);
			Touch(false, 4.425f);
			Until<LiveStageResultManager>();
			// Counts from Max down to Miss.
			Assert.Equal(new long[] { 0, 3, 1, 1, 0, 1 }, play.Judges);
			int appeal = (int)live.Data.groupList[0].normalTimeValue;
			int expected = 3 * (int)Math.Ceiling(appeal * 1.0) + (int)Math.Ceiling(appeal * 0.5f) + (int)Math.Ceiling(appeal * 0.8f);
			Assert.Equal(expected, play.Score);
			Assert.Equal(3, play.MaxCombo);
			// The score reached a rank of the song's live rewards, which the server keeps.
			Assert.True(Me.LiveAchieveRanks[(1, 1, 0)] > 0);
		}

		// A live whose HP runs out (Long Night's panic chart, untouched) offers to go on for coins; yes takes the price
		// (50) from the player's coins, the status shows what is left, and the live goes on to its result.
		[Fact]
		public void ALiveWhoseHpRunsOutGoesOnForCoins()
		{
			Rest();
			lock (Game.Server.State)
			{
				Me.FreeCoins = 50;
				Me.PaidCoins = 0;
			}
			ToLiveSelectBanner(0);
			Until<SongSelectManager>();
			ChooseDifficulty(4);
			Tap("nodeBase(Clone)/Button");
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("title: Long Night"), 300));
			ChooseChartAndGuest();
			StartLive();
			GameServer.LivePlayState play = Me.Lives.Last();
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("Text: Live Stage Continue Confirm 50") && Host.Player.Buttons().Contains("CanvasButton"), 1800));
			Tap("Button Label Yes");
			Assert.True(Host.Player.StepUntil(() => global::Player.Instance.UserStatus.coin == 0, 300));
			Assert.Equal(0, Me.Coins);
			Until<LiveStageResultManager>();
			Assert.True(play.Finished);
		}

		// A multi-panic chart whose song was never played at its difficulty (First Step hard: the plays set aside) is
		// locked and says so.
		[Fact]
		public void AMultiPanicChartLockedTellsItsSongIsNotPlayed()
		{
			var state = Game.Server.State;
			List<GameServer.LivePlayState> hard;
			lock (state)
			{
				hard = Me.Lives.Where(l => new long[] { 3, 8, 9, 10 }.Contains(l.ChartId)).ToList();
				Me.Lives.RemoveAll(hard.Contains);
			}
			try
			{
				ToLiveSelectBanner(1);
				Until<MultiPanicLiveTopManager>();
				Tap("buttonBase(Clone)");
				Until<SongSelectManager>();
				Assert.Contains("lockedLevel: Live Stage Lock No Play 1", Host.Player.Texts());
			}
			finally
			{
				lock (state)
				{
					Me.Lives.AddRange(hard);
				}
			}
		}

		// A live played without a touch: every note missed, score 0. The result screen takes the rewards into the
		// player's status, shows the leader's line for a result below S, and its taps (the screen's button, wired by the
		// scene to OnTapNext) go through the reward and intimacy parts; a guest who is no friend is offered a friend
		// request, and closing it goes back to song select.
		[Fact]
		public void LiveStageResultShowsTheLiveAndGoesBackToSongSelect()
		{
			ToUnitSelect(2);
			StartLive();
			GameServer.LivePlayState play = Me.Lives.Last();
			Until<LiveStageResultManager>();
			Assert.True(play.Finished);
			Assert.Equal(0, play.Score);
			Assert.Equal(0, play.Judges.Take(5).Sum());
			Assert.Contains("message: Good work out there.", Host.Player.Texts());
			Assert.Equal(Me.Money, global::Player.Instance.UserStatus.money);
			Assert.Equal(Me.Exp, global::Player.Instance.UserStatus.exp);
			for (int i = 0; i < 3; i++)
			{
				TapToNext();
			}
			Assert.True(Host.Player.StepUntil(() => Shown("Cancel"), 300));
			Tap("Cancel");
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.SongSelect, 300));
		}

		// A leader whose character has no voice for the live's start nor its result (the master holds character 1's only):
		// the live starts and its result shows its parts, with no message. The unit is put back after.
		[Fact]
		public void ALiveLedByACharacterWithoutItsVoicesIsPlayed()
		{
			Download();
			UserUnit main = global::Player.Instance.UserUnitList.First(u => u.IsMain);
			UnitCard[] kept = main.unitCardList.ToArray();
			GameServer.UnitState unit = Me.Units.Single(u => u.Id == main.userUnitId);
			long first = unit.Slots[(1, 1)], second = unit.Slots[(1, 2)];
			try
			{
				lock (Game.Server.State)
				{
					unit.Slots[(1, 1)] = second;
					unit.Slots[(1, 2)] = first;
				}
				for (int i = 0; i < kept.Length; i++)
				{
					long position = kept[i].group != 1 || kept[i].position > 2 ? kept[i].position : 3 - kept[i].position;
					main.unitCardList[i] = Donuts.Datas.Json.Parse<UnitCard>("{\"group\":" + kept[i].group + ",\"position\":" + position + ",\"userCardId\":" + kept[i].userCardId + "}");
				}
				Assert.NotEqual(1, main.GetLeader().Master.CharacterId);
				ToUnitSelect(2);
				StartLive();
				Until<LiveStageResultManager>();
				Assert.True(Me.Lives.Last().Finished);
				for (int i = 0; i < 3; i++)
				{
					TapToNext();
				}
				Assert.True(Host.Player.StepUntil(() => Shown("Cancel"), 300));
			}
			finally
			{
				lock (Game.Server.State)
				{
					unit.Slots[(1, 1)] = first;
					unit.Slots[(1, 2)] = second;
				}
				kept.CopyTo(main.unitCardList, 0);
			}
		}

		// The card-limited live takes units of one to three cards (m_exlive_limit_condition): with the starter unit's four
		// its start is off; the unit editor (the top's unit button) takes a card out, and back on the top the start opens
		// song select on the card-limited charts, whose live is played through its own paths (exlive/limit/*). The unit is
		// put back after.
		[Fact]
		public void CardLimitedLiveTopStartsItsLive()
		{
			Rest();
			UserUnit main = global::Player.Instance.UserUnitList.First(u => u.IsMain);
			var kept = new UserUnit();
			Copier.CopyProperty(main, kept);
			GameServer.UnitState unit = Me.Units.Single(u => u.Id == main.userUnitId);
			long third = unit.Slots[(1, 3)];
			try
			{
				ToLiveSelectBanner(2);
				var top = Until<CardLimitedLiveTopManager>();
				Assert.False(Interactable("startButton"));
				Tap("unitEditButton");
				Until<UnitEditManager>();
				Tap("groups[0]/cards[2]/button");
				Tap("removeButton");
				Tap("decideButton");
				Tap("saveButton");
				Assert.True(Host.Player.StepUntil(() => main.GetCardFromPosition(1, 3) == null, 600));
				Tap("backButton");
				Until<CardLimitedLiveTopManager>(m => m != top);
				Assert.True(Interactable("startButton"));
				Tap("startButton");
				Until<SongSelectManager>();
				Assert.Contains("title: First Step", Host.Player.Texts());
				PlaysTheChart(8);
			}
			finally
			{
				lock (Game.Server.State)
				{
					unit.Slots[(1, 3)] = third;
				}
				Copier.CopyProperty(kept, main);
			}
		}

		// The multi-panic live: a place button opens song select on the multi-panic charts; a chart opens once its song
		// has been played at that difficulty (here: First Step, hard), and its live is played through its own paths.
		[Fact]
		public void MultiPanicLiveTopPlaceOpensItsCharts()
		{
			var state = Game.Server.State;
			lock (state)
			{
				Me.Lives.Add(new GameServer.LivePlayState { PlayId = state.NewPlayId(), ChartId = 3, Finished = true, Score = 100 });
			}
			Rest();
			ToLiveSelectBanner(1);
			Until<MultiPanicLiveTopManager>();
			Tap("buttonBase(Clone)");
			Until<SongSelectManager>();
			Assert.Contains("title: First Step", Host.Player.Texts());
			Assert.DoesNotContain(Host.Player.Texts(), t => t.StartsWith("lockedLevel: "));
			PlaysTheChart(9);
			// The result's part: the place's audience (the first floor's 100).
			Assert.Equal("100", Digits("audienceMaxNum"));
			// Back on the top, the last live's place and score show.
			Game.Load<MultiPanicLiveTopManager>(Scene.MultiPanicLiveTop);
			Assert.True(Shown("prevPlace"));
			Assert.Equal(Me.Lives.Last().Score.ToString(), Digits("prevScore"));
		}

		// The next-number event: its start opens song select on the event's charts; a Macaroon chart (hard tab) asks the
		// rate of event CP to play at, then the panic-tune roulette draws a tune (a touch stops it) and guest select
		// follows; the live is played in the session the roulette opened, its result shows the event's part, and its
		// taps go back to the event's top.
		[Fact]
		public void NextNumberLiveGoesThroughTheRouletteToItsLive()
		{
			ToLiveSelectBanner(3);
			Until<NextNumberLiveTopManager>();
			long cp = Me.NextNumberCp;
			// Just below a reward's border, which the live's points cross.
			long border = (Me.NextNumberEventPoint / 1000 + 1) * 1000;
			Me.NextNumberEventPoint = border - 1;
			Tap("startButton");
			Until<SongSelectManager>();
			ChooseDifficulty(3);
			Assert.True(Host.Player.Send("nodeBase(Clone)", "OnTap"));
			Assert.True(Host.Player.StepUntil(() => Shown("okButton"), 300));
			Assert.Contains("Text: 3Next Number Rate Suffix CP", Host.Player.Texts());
			// The rates are one group: the second rate's tap chooses it.
			Tap("toggleBase(Clone)#2");
			Tap("okButton");
			Until<NextNumberLivePanicTuneManager>();
			Tap("startButton");
			Assert.True(Host.Player.StepUntil(() => !Shown("startButton"), 300));
			GameServer.LivePlayState session = Me.Lives.Last();
			Assert.Equal(10, session.ChartId);
			Assert.Equal(cp - 2, Me.NextNumberCp);
			Host.Player.Touch(true);
			Until<GuestSelectManager>();
			Tap("0");
			Until<LiveStageUnitSelectManager>();
			StartLive();
			Assert.Same(session, Me.Lives.Last());
			Until<LiveStageResultManager>();
			Assert.True(session.Finished);
			Assert.Contains("damageRate: 1", Host.Player.Texts());
			while (SceneManager.Instance.LoadingScene != Scene.NextNumberLiveTop)
			{
				TapToNext();
			}
			// The top's standing counts the live's event points and ranks the player; the live at rate 2 filled the synchro
			// gauge by 40.
			Until<NextNumberLiveTopManager>();
			Assert.Contains("totalEventPoint: " + Me.NextNumberEventPoint, Host.Player.Texts());
			Assert.Contains(Me.Presents, x => x.Message == "Next number live: " + border + " points");
			Assert.DoesNotContain("currentRanking: -", Host.Player.Texts());
			Assert.Contains("synchroGaugeRate: 40", Host.Player.Texts());
			// A try drink (the event items' shop sells it) held: the CP gauge's button lists it, and its use (nnlive/item)
			// fills the CP.
			global::Player.Instance.AddItems(Game.Receive(2, 511, 1).userItemList);
			Tap("eventCpButton");
			Assert.True(Host.Player.StepUntil(() => Shown("useButton") && Interactable("useButton"), 300));
			Host.Player.Step();
			Tap("useButton");
			Assert.True(Host.Player.StepUntil(() => Shown("CanvasButton"), 300));
			Tap("CanvasButton");
			Assert.True(Host.Player.StepUntil(() => Me.NextNumberCp == 5 && Host.Player.Texts().Contains("Text: Item Use Try Drink"), 300));
			Assert.Equal(0, global::Player.Instance.GetItemNum(511));
			// In max mode (a full gauge) the synchro gauge's extension (its button, wired by the prefab) takes its 50 coins
			// (nnlive/extend) and extends it by half an hour.
			Game.Receive(9, 0, 50);
			long coins = Me.Coins, end;
			lock (Game.Server.State)
			{
				Me.SynchroGauge = 100;
				end = Me.MaxModeEndTime = Game.Server.Now() + 600;
			}
			Game.Load<NextNumberLiveTopManager>(Scene.NextNumberLiveTop);
			Assert.True(Interactable("synchroExtendButton"));
			Assert.True(Host.Player.Send("synchroGauge", "OnClickExtendButton"));
			Assert.True(Host.Player.StepUntil(() => Shown("CanvasButton"), 300));
			Tap("CanvasButton");
			Assert.True(Host.Player.StepUntil(() => Me.MaxModeEndTime == end + 1800, 300));
			Assert.Equal(coins - 50, Me.Coins);
		}

		// A chart costing more stamina than the player has left opens the recovery items instead of guest select.
		[Fact]
		public void ALiveWithoutStaminaOffersTheRecoveryItems()
		{
			Download();
			var state = Game.Server.State;
			long stamina;
			lock (state)
			{
				stamina = Me.Stamina;
				Me.Stamina = 0;
				Me.StaminaTime = Game.Server.Now();
			}
			try
			{
				ToLiveSelectBanner(0);
				Until<SongSelectManager>();
				Assert.True(Host.Player.Send("nodeBase(Clone)", "OnTap"));
				Until<ItemUseListPopup>();
				Assert.Equal(Scene.SongSelect, SceneManager.Instance.LoadingScene);
			}
			finally
			{
				lock (state)
				{
					Me.Stamina = stamina;
				}
			}
		}

		// The live battle top's unit change makes the unit tapped the main one, kept by the server (unit/main) and shown
		// (the second unit's node shows once the list is dragged; the second time it is the first unit again); its unit
		// button opens the unit editor.
		[Fact]
		public void LiveBattleTopOpensTheUnitEditor()
		{
			ToLiveSelectBanner(4);
			Until<LiveBattleTopManager>();
			Host.Player.Step(60);
			for (int i = 0; i < 2; i++)
			{
				string name = Me.Units[i == 0 ? 1 : 0].Name;
				Tap("unitSelect");
				Host.Player.Step(30);
				Assert.True(Host.Player.Drag("scrollRect", 0, 100));
				Host.Player.Step(30);
				Tap("button#3");
				Assert.True(Host.Player.StepUntil(() => Me.Units.Single(u => (u.Flags & 1) != 0).Name == name, 120));
				Host.Player.Step(60);
				Assert.Contains("unitName: " + name, Host.Player.Texts());
			}
			Tap("unitEdit");
			Assert.Equal(Scene.UnitEdit, SceneManager.Instance.LoadingScene);
		}

		// A live battle: a difficulty button prepares it (both sides shown, the song roulette lands on the battle chart:
		// its clips' events are sent), the ready button starts it; notes come on the beat and touches on them are judged
		// Perfect; at the notes' end each side's power hits the other (the damage clip's event), at the music's end the
		// result (its clip's event) is sent and shown, and its tap goes back to the top.
		[Fact]
		public void ALiveBattleIsPlayedAndItsResultSent()
		{
			ToLiveSelectBanner(4);
			Until<LiveBattleTopManager>();
			// Just below a reward's border, which the battle's points cross.
			long border = (Me.LiveBattleEventPoint / 1000 + 1) * 1000;
			Me.LiveBattleEventPoint = border - 1;
			long points = Me.LiveBattleEventPoint;
			Tap("difficultyButtons[1]");
			Until<LiveBattlePreparationManager>();
			GameServer.LivePlayState battle = Me.Lives.Last();
			Assert.Contains("userName: " + Me.Name, Host.Player.Texts());
			Assert.True(Host.Player.Send("songDecideAnimationCallback", "Trigger"));
			Assert.Contains("chartName: First Step Battle", Host.Player.Texts());
			Assert.True(Host.Player.Send("songDecideAnimationCallback", "Finish"));
			Assert.True(Host.Player.Send("panelFadeInAnimationCallback", "Finish"));
			Assert.True(Host.Player.StepUntil(() => Shown("readyPanel"), 120));
			Tap("readyPanel");
			Assert.True(Host.Player.Send("vsShowAnimationCallback", "Finish"));
			Until<LiveBattleManager>();
			Assert.True(Host.Player.StepUntil(() => SoundManager.Instance.IsPlaying, 300));
			// The notes are judged in the order they come: each is touched on its beat while it is still ahead (B01: 120
			// bpm, a beat an eighth note, 8 beats before the turn), until six are.
			var seen = new List<(LiveBattleNote Note, int Beat)>();
			int touched = 0;
			for (int next = 0; touched < 6; next++)
			{
				Assert.True(Host.Player.StepUntil(() =>
				{
					foreach (var n in UnityEngine.Object.FindObjectsOfType<LiveBattleNote>().Where(n => n.gameObject.activeInHierarchy).OrderBy(n => n.transform.GetSiblingIndex()))
					{
						if (!seen.Contains((n, n.JustBeat)))
						{
							seen.Add((n, n.JustBeat));
						}
					}
					return seen.Count > next;
				}, 300));
				float at = 0.25f * (8 + seen[next].Beat);
				if (at > SoundManager.Instance.Time)
				{
					Touch(true, at);
					touched++;
				}
			}
			// The notes end at beat 56: the damage clips play and their events hit the other side.
			Assert.True(Host.Player.StepUntil(() => Shown("damageAnimation"), 300));
			for (int side = 0; side < 2 && Shown("damageAnimation"); side++)
			{
				Assert.True(Host.Player.Send("damageAnimation", "Trigger"));
			}
			Assert.True(Host.Player.StepUntil(() => !SoundManager.Instance.IsPlaying, 600));
			Assert.True(Host.Player.Send("SendResult"));
			var result = Until<LiveBattleResultManager>();
			Assert.True(battle.Finished);
			Assert.Equal(6, battle.Judges[0]);
			// Its event points (at normal at least (20 + six Perfects) times 2) show as digit images ("4a_tex_N_30_bl") and add
			// to the total.
			Assert.True(Me.LiveBattleEventPoint - points >= 52);
			Assert.Equal((Me.LiveBattleEventPoint - points).ToString(), Digits("getEventPoint"));
			Assert.Contains(Me.Presents, x => x.Message == "Live battle event: " + border + " points");
			Assert.Equal(Me.Money, global::Player.Instance.UserStatus.money);
			Assert.True(Host.Player.Send("OnTapNext"));
			Assert.Equal(Scene.LiveBattleTop, SceneManager.Instance.LoadingScene);
			// Panic is fought on the master's fastest battle chart.
			Until<LiveBattleTopManager>();
			Tap("difficultyButtons[3]");
			Until<LiveBattlePreparationManager>();
			Assert.True(Host.Player.Send("songDecideAnimationCallback", "Trigger"));
			Assert.Contains("chartName: First Step Battle Rush", Host.Player.Texts());
		}
	}
}
