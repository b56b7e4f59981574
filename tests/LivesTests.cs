using System;
using System.Linq;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class LivesTests : IDisposable
	{
		// Each test ends back on MyPage, where the game's start leaves the next test (a scene load that stopped leaves
		// input blocked: let go).
		public void Dispose()
		{
			InputBlocker.Instance.ForceRelease();
			SceneManager.Instance.LoadScene(Scene.MyPage);
			Host.Player.StepUntil(() => Host.Player.Buttons().Contains("present"), 300);
		}

		// Sends one request through the game's network layer and steps until it is answered.
		static T Ask<T>(params IParamElement[] elements) where T : BaseResponse
		{
			Game.Start();
			T answer = null;
			Request<T> request = ApiClient.Instance.MakeRequest<T>(elements);
			request.OnSuccess += res => answer = res;
			SoundManager.Instance.StartCoroutine(request.Connect());
			Assert.True(Host.Player.StepUntil(() => answer != null, 300));
			return answer;
		}

		// What song select, guest select and unit select leave for the live (chart, guest, unit, no panic tune), then
		// live/start as the unit screen's start button sends it: answers the start data the live is loaded with.
		static ResLiveStageStart StartLive(long chartId)
		{
			ChooseChart(chartId);
			UserUnit unit = global::Player.Instance.UserUnitList.First();
			global::Player.Instance.SetSession(SessionKey.LiveStageUnit, unit);
			var res = Ask<ResLiveStageStart>(new StringParam<long>("chartId", chartId), new StringParam<long>("guestUserId", 0L),
				new StringParam<long>("unitId", unit.userUnitId), new StringParam<long>("selectPanicTuneId", 0L));
			new LiveStagePlayStatus(res, false).Save();
			FetchMusic("M01");
			return res;
		}

		// The music's cue sheet, on the device as the resource download leaves it (fetched and saved by the game's own
		// loader).
		static void FetchMusic(string name)
		{
			bool fetched = false;
			ResourceManager.Instance.LoadText(name + ".acb", _ => fetched = true);
			Assert.True(Host.Player.StepUntil(() => fetched, 300));
		}

		// The live scene's main part, loaded additively by LiveStageLoader.
		// What the written scene holds and the blank placeholders lack: the note template is an inactive object that the
		// note pool copies, and the panic-tune title and damage-rate labels sit in header objects of their own (the
		// manager destroys those headers when they are not needed).
		static bool registered;

		static void RegisterLiveStageMain()
		{
			Game.Start();
			if (registered)
			{
				return;
			}
			registered = true;
			var built = UnityEngine.SceneManagement.SceneManager.SceneBuilt;
			UnityEngine.SceneManagement.SceneManager.SceneBuilt = (scene, root) =>
			{
				built?.Invoke(scene, root);
				// The song title's art on the live screens: an icon a music type and a difficulty.
				var liveScreen = root == null ? null : root.GetComponent<LiveStageSceneBase>();
				if (liveScreen != null)
				{
					SetField(liveScreen, "songTypeSprites", Sprites(4), typeof(LiveStageSceneBase));
					SetField(liveScreen, "songDifficultySprites", Sprites(6), typeof(LiveStageSceneBase));
				}
				// Song select's difficulty tabs (easy to panic; slot 0 stands for none).
				var songSelect = root == null ? null : root.GetComponent<SongSelectManager>();
				if (songSelect != null)
				{
					SetField(songSelect, "difficultyButtons", Enumerable.Range(0, 5).Select(i => i == 0 ? null : Part<DifficultyButton>(root.transform, "difficulty" + i)).ToArray());
				}
				// A unit's node on the unit screen holds an icon a slot (three groups of three).
				var unitSelect = root == null ? null : root.GetComponent<LiveStageUnitSelectManager>();
				if (unitSelect != null)
				{
					var node = Field<LiveStageUnitNode>(unitSelect, "nodeBase");
					SetField(node, "icons", Enumerable.Range(0, 9).Select(i =>
					{
						// A card icon's frames (a live card type each) and rarity marks.
						var icon = Part<LiveStageIcon>(node.transform, "icon" + i);
						SetField(icon, "frameSprites", Sprites(4), typeof(CardIcon));
						SetField(icon, "raritySprites", Sprites(8), typeof(CardIcon));
						return icon;
					}).ToArray());
				}
				if (scene.name != "LiveStageMain" || root == null)
				{
					return;
				}
				var live = root.GetComponent<LiveStageManager>();
				Field<Note>(live, "noteBase").gameObject.SetActive(false);
				InHeader(Field<GameObject>(live, "panicTuneTitleLabel").transform, "panicTuneHeader");
				InHeader(Field<Image>(live, "damageRateInt").transform, "damageRateHeader");
				// The scene's animation data: tap buttons (normal and skill-boosted), overlays (start, finish, game
				// over, count down), ranks D to S, and a hit item a lane with an animation for each judgement.
				var tap = Field<TapButton>(live, "tapButton");
				foreach (string name in new[] { "leftDeactive", "leftActive", "rightDeactive", "rightActive" })
				{
					SetField(tap, name, Animations(2));
				}
				SetField(live, "overlayDatas", Animations(4));
				SetField(Field<ScoreManager>(live, "scoreManager"), "rankDatas", Animations(5));
				var hits = new HitItem[2];
				for (int i = 0; i < hits.Length; i++)
				{
					hits[i] = Part<HitItem>(root.transform, "hitItem" + i);
					SetField(hits[i], "evaluationDFData", Animations(6));
					SetField(hits[i], "evaluationEXData", Animations(6));
				}
				SetField(live, "hitItems", hits);
				// The notes' container (one object, that the note template sits in) with a note animation for each
				// note part (start, middle, end) and colour (normal, long, double, active).
				var container = Field<NotesContainer>(live, "notesContainer");
				Type holder = typeof(NotesContainer).GetNestedType("AnimationContainer", System.Reflection.BindingFlags.NonPublic);
				Array parts = Array.CreateInstance(holder, 3);
				for (int i = 0; i < parts.Length; i++)
				{
					object part = Activator.CreateInstance(holder, true);
					holder.GetField("States").SetValue(part, Animations(4));
					parts.SetValue(part, i);
				}
				SetField(container, "noteDatas", parts);
				SetField(Field<Note>(live, "noteBase"), "container", container);
				// The scene's camera (one world unit a pixel) and the pause button in the top right corner.
				var camera = new GameObject("Main Camera") { tag = "MainCamera" };
				camera.transform.SetParent(root.transform, false);
				camera.AddComponent<Camera>().orthographicSize = Screen.height / 2f;
				Field<SsSprite>(live, "pauseButton").transform.position = new Vector3(Screen.width / 2f - 40f, Screen.height / 2f - 40f, 0f);
			};
		}

		// A part of a scene or prefab: an object under parent holding a T with blank placeholders.
		static T Part<T>(Transform parent, string name) where T : Component
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			T part = go.AddComponent<T>();
			EnginePlayer.FillPlaceholders(part);
			return part;
		}

		static SsAnimation[] Animations(int count)
		{
			return Enumerable.Range(0, count).Select(i => ScriptableObject.CreateInstance<SsAnimation>()).ToArray();
		}

		static Sprite[] Sprites(int count)
		{
			return Enumerable.Range(0, count).Select(i => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero)).ToArray();
		}

		static void SetField(object owner, string name, object value, Type declaring = null)
		{
			(declaring ?? owner.GetType()).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(owner, value);
		}

		static void InHeader(Transform label, string header)
		{
			var holder = new GameObject(header);
			holder.transform.SetParent(label.parent, false);
			label.SetParent(holder.transform, false);
		}

		static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
		}

		// A tap on the left or right half of the screen that the live sees at song time t.
		static void TapAt(float t, bool left)
		{
			var sound = SoundManager.Instance;
			// The frame that sees the touch judges it at the play time read now (to half a frame).
			Assert.True(Host.Player.StepUntil(() => sound.Time + EnginePlayer.FrameStep * 0.5f >= t, 600));
			Input.BeginTouch(0, new Vector2(left ? ScreenManager.Width * 0.25f : ScreenManager.Width * 0.75f, 10f));
			Host.Player.Step(1);
			Input.EndTouch(0);
			Host.Player.Step(2);
		}

		// Loads a scene as its button does and steps until cond holds for its manager (a new one: scenes whose load
		// stopped before finishing stay beside it); answers the manager.
		static T LoadUntil<T>(Scene scene, Func<T, bool> cond, ISceneLoadParameter parameter = null, bool hasInterval = true) where T : SceneBase
		{
			Game.Start();
			var before = UnityEngine.Object.FindObjectsOfType<T>().ToList();
			SceneManager.Instance.LoadScene(scene, parameter, hasInterval);
			T found = null;
			Assert.True(Host.Player.StepUntil(() => (found = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(m => !before.Contains(m))) != null && cond(found), 600));
			return found;
		}

		// A user the server offers as a guest: a level 5 idol fan whose unit is led by the first three cards.
		static void EnsureGuest()
		{
			var state = Game.Server.State;
			lock (state)
			{
				if (state.GuestUsers.Count == 0)
				{
					var guest = new GameServer.PlayerState { Id = 900001, Name = "GuestFan", Level = 5, SetupComplete = true };
					var unit = new GameServer.UnitState { Id = 900001, Name = "GUEST-UNIT" };
					for (int g = 1; g <= 3; g++)
					{
						guest.Cards.Add(new GameServer.CardState { UserCardId = 900000 + g, CardId = g, Hp = 100, Atk = 100 });
						for (int pos = 1; pos <= 3; pos++)
						{
							unit.Slots[(g, pos)] = pos == 1 ? 900000 + g : 0;
						}
					}
					guest.Units.Add(unit);
					state.GuestUsers.Add(guest);
				}
			}
		}

		// What song select leaves when a chart is chosen (SongSelectManager.decide): the chart and no panic tune.
		static Chart ChooseChart(long chartId)
		{
			RegisterLiveStageMain();
			Chart chart = Ask<ResLiveStageMain>().chartList.First(c => c.chartId == chartId);
			global::Player.Instance.SetSession(SessionKey.LiveStageChart, chart);
			global::Player.Instance.SetSession(SessionKey.LiveStagePanicTune, new PanicTune());
			return chart;
		}

		// LiveSelect: no live event runs on the server, so no banner; the idle-list entry loads the idol select.
		[Fact]
		public void LiveSelectOpensTheIdleList()
		{
			var manager = Game.Load<LiveSelectManager>(Scene.LiveSelect);
			Assert.True(manager.DidFinishLoad);
			Assert.True(Host.Player.Tap("goIdleList"));
			Assert.Equal(Scene.IngCharacterSelect, SceneManager.Instance.LoadingScene);
		}

		// SongSelect: asks live/main for the charts (every chart of the master) and takes the stamina it reports;
		// building the screen stops at the difficulty tabs, scene content that is not written.
		[Fact]
		public void SongSelectReadsTheCharts()
		{
			RegisterLiveStageMain();
			var manager = LoadUntil<SongSelectManager>(Scene.SongSelect, m => Field<ResLiveStageMain>(m, "data") != null);
			var data = Field<ResLiveStageMain>(manager, "data");
			Assert.Equal(new long[] { 1, 2, 3, 4, 5, 6, 7 }, data.chartList.Select(c => c.chartId).ToArray());
			Assert.Equal("First Step", data.chartList[0].MusicMaster.MusicName);
			Assert.Equal(Game.Server.State.Players[0].Stamina, global::Player.Instance.UserStatus.charisma);
		}

		// GuestSelect: shows the chosen chart's title and asks live/guest for the guests (the other players); building
		// the list stops at the list's node prefab (its ListNode), content that is not written.
		[Fact]
		public void GuestSelectShowsTheChartAndAsksForGuests()
		{
			EnsureGuest();
			ChooseChart(4);
			Game.Load<GuestSelectManager>(Scene.GuestSelect);
			Assert.Contains("songTitle: Moonlight Rhythm", Host.Player.Texts());
			var guests = Ask<ResLiveStageGuest>(new StringParam<long>("chartId", 4L)).guestList;
			Assert.Equal(new[] { "GuestFan" }, guests.Select(g => g.userName));
			Assert.Equal(new long[] { 1, 2, 3 }, guests[0].groupLeaderList);
		}

		// LiveStageUnitSelect: with the chart and guest chosen, asks live/unit and lists the units that hold cards, the
		// first picked up (kept for the live, its name shown); showing its tension stops at the digits' art (an
		// ImageString's sprites, scene content that is not written), before start is enabled.
		[Fact]
		public void LiveStageUnitSelectPicksUpTheFirstUnit()
		{
			EnsureGuest();
			ChooseChart(1);
			Guest guest = Ask<ResLiveStageGuest>(new StringParam<long>("chartId", 1L)).guestList.First();
			global::Player.Instance.SetSession(SessionKey.LiveStageGuest, guest);
			global::Player.Instance.DeleteSession(SessionKey.LiveStageUnit);
			var manager = LoadUntil<LiveStageUnitSelectManager>(Scene.LiveStageUnitSelect, m => global::Player.Instance.GetSession<UserUnit>(SessionKey.LiveStageUnit) != null);
			Assert.Contains("songTitle: First Step", Host.Player.Texts());
			var units = Field<Carousel>(manager, "carousel").Nodes;
			Assert.Equal(global::Player.Instance.UserUnitList.Count(u => u.ActiveList.Any()), units.Length);
			var first = global::Player.Instance.UserUnitList.First(u => u.ActiveList.Any());
			Assert.Equal(first.userUnitId, global::Player.Instance.GetSession<UserUnit>(SessionKey.LiveStageUnit).userUnitId);
			Assert.Contains("unitName: " + first.unitName, Host.Player.Texts());
		}

		// LiveStageResult: a live played without a tap (every note missed) sends score 0 and six misses; the result
		// scene takes the rewards the server answers into the player's status (money, experience); showing the
		// result stops at the difficulty icons (LiveStageResultCommon's sprites, scene art that is not written).
		[Fact]
		public void LiveStageResultTakesTheRewards()
		{
			RegisterLiveStageMain();
			ResLiveStageStart start = StartLive(1);
			LoadUntil<LiveStageLoader>(Scene.LiveStage, m => m.DidFinishLoad, new LiveStageLoadParameter(start));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.LiveStageResult, 1200));
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectsOfType<LiveStageResultManager>().Any(), 120));
			var me = Game.Server.State.Find(ApiClient.Instance.UserId);
			GameServer.LivePlayState play = me.Lives.Single(l => l.PlayId == start.playId);
			Assert.Equal(0, play.Score);
			Assert.Equal(new long[] { 0, 0, 0, 0, 0, 6 }, play.Judges);
			Host.Player.Step(2);
			Assert.Equal(me.Money, global::Player.Instance.UserStatus.money);
			Assert.Equal(me.Exp, global::Player.Instance.UserStatus.exp);
		}

		// CardLimitedLiveTop: a unit that meets the limit conditions (none are set in the master: any unit with cards)
		// enables start, which opens song select on the card-limited charts; the screen's side menu stops the load
		// (its buttons are scene content that is not written).
		[Fact]
		public void CardLimitedLiveTopStartsSongSelectOnItsCharts()
		{
			var manager = LoadUntil<CardLimitedLiveTopManager>(Scene.CardLimitedLiveTop, m => true);
			try
			{
				var start = Field<Button>(manager, "startButton");
				Assert.True(start.interactable);
				start.onClick.Invoke();
				Assert.Equal(Scene.SongSelect, SceneManager.Instance.LoadingScene);
				Assert.Equal((int)ChartCategory.CardLimited, LiveStageSongSelectStatus.Load().Category);
			}
			finally
			{
				// As LiveSelect does on the way back.
				LiveStageSongSelectStatus.UpdateCategory(ChartCategory.Normal);
			}
		}

		// MultiPanicLiveTop: asks exlive/panic/top; with no earlier play the previous place is hidden, and showing the
		// previous score ("---") stops at its digits' art (an ImageString's sprites, scene content). Its unit button
		// opens the unit editor.
		[Fact]
		public void MultiPanicLiveTopShowsNoEarlierPlay()
		{
			var manager = LoadUntil<MultiPanicLiveTopManager>(Scene.MultiPanicLiveTop, m => !Field<RawImage>(m, "prevPlace").gameObject.activeSelf);
			Assert.False(Field<RawImage>(manager, "prevPlace").gameObject.activeSelf);
			Field<Button>(manager, "unitEditButton").onClick.Invoke();
			Assert.Equal(Scene.UnitEdit, SceneManager.Instance.LoadingScene);
		}

		// NextNumberLiveTop: the event is held (nnlive/top), so its start button opens song select on the event's
		// charts; building the screen stops at the deadline timer (EventDeadlineTimer: its digit art is scene content).
		[Fact]
		public void NextNumberLiveTopStartsSongSelectOnTheEventCharts()
		{
			var manager = LoadUntil<NextNumberLiveTopManager>(Scene.NextNumberLiveTop, m => Field<ResNextNumberLiveTop>(m, "res") != null);
			try
			{
				var start = Field<Button>(manager, "startButton");
				Assert.True(start.gameObject.activeSelf);
				start.onClick.Invoke();
				Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.SongSelect, 60));
				Assert.Equal((int)ChartCategory.Macaroon, LiveStageSongSelectStatus.Load().Category);
			}
			finally
			{
				LiveStageSongSelectStatus.UpdateCategory(ChartCategory.Normal);
			}
		}

		// LiveBattleTop: asks betalivebattle/top and wires its buttons (the unit button opens the unit editor); showing
		// the playable count stops at its digits' art (an ImageString's sprites), and its difficulty buttons, which
		// would ask for a battle and lead to LiveBattlePreparation, are scene content that is not written.
		[Fact]
		public void LiveBattleTopOpensTheUnitEditor()
		{
			var manager = LoadUntil<LiveBattleTopManager>(Scene.LiveBattleTop, m => true);
			var unitEdit = Field<Button>(manager, "unitEdit");
			// The answer comes within a few frames; the button is wired when it does.
			Host.Player.Step(30);
			unitEdit.onClick.Invoke();
			Assert.Equal(Scene.UnitEdit, SceneManager.Instance.LoadingScene);
		}

		// NextNumberLivePanicTune: for the event's new song (chart 7), chosen at song select with a point rate, the
		// roulette opens a live session on the server (nnlive/rouletteselect), keeps it for the live and goes on to
		// guest select.
		[Fact]
		public void NextNumberLivePanicTuneOpensASessionForTheNewSong()
		{
			ChooseChart(7);
			Game.Start();
			SceneManager.Instance.LoadScene(Scene.NextNumberLivePanicTune, new PanicTuneLoadParameter(1));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.GuestSelect, 300));
			var session = Game.Server.State.Find(ApiClient.Instance.UserId).Lives.Last();
			Assert.Equal(7, session.ChartId);
			Assert.Equal(session.PlayId, LiveStagePlayStatus.Instance.SessionId);
		}

		// LiveBattlePreparation: reached as LiveBattleTop's difficulty button does (betalivebattle/preparation, then the
		// scene with its answer): shows both sides; the song roulette lands on the battle chart (its animations' events,
		// which the scene wires, are raised as they would be), the ready button plays the versus animation, and at its
		// end the battle is loaded with the same answer.
		[Fact]
		public void LiveBattlePreparationLeadsToTheBattle()
		{
			EnsureGuest();
			var res = Ask<ResLiveBattlePreparation>(new StringParam<long>("difficulty", 1L));
			var manager = LoadUntil<LiveBattlePreparationManager>(Scene.LiveBattlePreparation, m => m.DidFinishLoad, new LiveBattleLoadParameter(res));
			Assert.Contains("userName: GuestFan", Host.Player.Texts());
			Assert.Contains("userName: " + Game.Server.State.Find(ApiClient.Instance.UserId).Name, Host.Player.Texts());
			Host.Player.Step(60);
			Field<AnimationCallback>(manager, "songDecideAnimationCallback").Trigger();
			Assert.Contains("chartName: First Step Battle", Host.Player.Texts());
			Field<AnimationCallback>(manager, "songDecideAnimationCallback").Finish();
			Field<AnimationCallback>(manager, "panelFadeInAnimationCallback").Finish();
			var ready = Field<PreLiveReadyPanel>(manager, "readyPanel");
			Assert.True(Host.Player.StepUntil(() => ready.gameObject.activeSelf, 120));
			Field<Button>(ready, "button").onClick.Invoke();
			Field<AnimationCallback>(manager, "vsShowAnimationCallback").Finish();
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.LiveBattle, 120));
			Assert.Same(res, ((LiveBattleLoadParameter)SceneManager.Instance.LoadParameter).Data);

		}

		// LiveBattle: loaded with the preparation's answer (as LiveBattlePreparation does), the battle runs on the
		// music's play time until the music ends or a side's HP is gone; the result animation (its clips are scene
		// content) would call SendResult, which sends betalivebattle/result and loads LiveBattleResult.
		[Fact]
		public void LiveBattleSendsItsResult()
		{
			EnsureGuest();
			FetchMusic("M01");
			var res = Ask<ResLiveBattlePreparation>(new StringParam<long>("difficulty", 1L));
			SoundManager.Instance.StopBGM();
			SceneManager.Instance.LoadScene(Scene.LiveBattle, new LiveBattleLoadParameter(res));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.LiveBattle, 300));
			Assert.True(Host.Player.StepUntil(() => SoundManager.Instance.IsPlaying, 300));
			Assert.True(Host.Player.StepUntil(() => !SoundManager.Instance.IsPlaying, 600));
			Assert.True(Host.Player.Send("SendResult"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.LiveBattleResult, 120));
			var me = Game.Server.State.Find(ApiClient.Instance.UserId);
			GameServer.LivePlayState battle = me.Lives.Single(l => l.PlayId == res.battleInfo.sessionId);
			Assert.True(battle.Finished);
			Assert.InRange(battle.Result, 1, 3);
			Assert.Equal(me.Money, global::Player.Instance.UserStatus.money);
		}

		// LiveBattleResult: loaded with a won battle's betalivebattle/result answer (as LiveBattle's SendResult does), it
		// shows the event points gained (0) and stops at the total event points (an ImageString without digit art,
		// scene content); its tap prompt (OnTapNext, wired by the scene) goes back to LiveBattleTop.
		[Fact]
		public void LiveBattleResultShowsTheGainAndGoesBackToTheTop()
		{
			EnsureGuest();
			var prep = Ask<ResLiveBattlePreparation>(new StringParam<long>("difficulty", 2L));
			var res = Ask<ResLiveBattleResult>(new StringParam<long>("sessionId", prep.battleInfo.sessionId), new StringParam<long>("result", 1L),
				new StringParam<long>("finishTurn", 8L), new StringParam<long>("playerHp", 100L), new StringParam<long>("enemyHp", 0L), new StringParam<long>("maxCombo", 12L));
			Assert.Equal(100, res.getMoney);
			var manager = LoadUntil<LiveBattleResultManager>(Scene.LiveBattleResult, m => true, new LiveBattleResultLoadParameter(res, LiveBattleManager.Result.Win), false);
			Host.Player.Step(2);
			var gained = Field<ImageString>(Field<LiveBattleResultScore>(manager, "score"), "getEventPoint");
			Assert.Single(gained.Images);
			Assert.True(gained.Images[0].gameObject.activeSelf);
			manager.OnTapNext();
			Assert.Equal(Scene.LiveBattleTop, SceneManager.Instance.LoadingScene);
		}

		// LiveStage: the chart is read, notes come in time with the music's play time, taps are judged by how far
		// they are from the note (on time: Perfect; 0.12 s late: Good; 0.075 s early: Great; none: Miss) and scored
		// from the group's appeal; at the music's end the result is sent and the result scene loaded.
		[Fact]
		public void LiveStageJudgesTapsAndSendsTheScore()
		{
			RegisterLiveStageMain();
			ResLiveStageStart start = StartLive(1);
			var before = UnityEngine.Object.FindObjectsOfType<LiveStageManager>().ToList();
			LoadUntil<LiveStageLoader>(Scene.LiveStage, m => m.DidFinishLoad, new LiveStageLoadParameter(start));
			LiveStageManager live = null;
			Assert.True(Host.Player.StepUntil(() => (live = UnityEngine.Object.FindObjectsOfType<LiveStageManager>().FirstOrDefault(m => !before.Contains(m))) != null, 60));
			// The music starts after the fades and the start overlay; its play time moves on the engine's clock.
			Assert.True(Host.Player.StepUntil(() => SoundManager.Instance.IsPlaying && SoundManager.Instance.Time > 0f, 600));
			Assert.Equal("M01", SoundManager.Instance.CurrentBgm);
			// Chart M01: notes at 2.0 (left), 2.5 (right), 3.0 (left), 3.5 (right), 4.0 (left), 4.5 s (right).
			TapAt(2.0f, true);
			TapAt(2.5f, false);
			TapAt(3.12f, true);
			TapAt(4.0f, true);
			TapAt(4.425f, false);
			var score = Field<ScoreManager>(live, "scoreManager");
			// Counts from Max down to Miss.
			Assert.Equal(new[] { 0, 3, 1, 1, 0, 1 }, score.Evaluations.Select(e => e.Value).ToArray());
			int appeal = (int)start.groupList[0].normalTimeValue;
			int expected = 3 * (int)Math.Ceiling(appeal * 1.0) + (int)Math.Ceiling(appeal * 0.5f) + (int)Math.Ceiling(appeal * 0.8f);
			Assert.Equal(expected, score.NowScore.Value);
			Assert.Equal(3, score.MaxCombo.Value);
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.LiveStageResult, 900));
			GameServer.LivePlayState play = Game.Server.State.Players[0].Lives.Single(l => l.PlayId == start.playId);
			Assert.True(play.Finished);
			Assert.Equal(expected, play.Score);
			Assert.Equal(new long[] { 0, 3, 1, 1, 0, 1 }, play.Judges);
		}
	}
}
