using System;
using System.Linq;
using System.Reflection;
using Donuts.Common;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The story group, played from the screen: the scout map and its story nodes, story and legend boss battles and
	// their results, user battles from a collection set to the result, the battle log, the episode top and the story
	// player. Each test starts on MyPage and goes back there.
	public class StoryTests
	{
		static GameServer.PlayerState me
		{
			get { return Game.Server.State.Find(Donuts.Network.ApiClient.Instance.UserId); }
		}

		static T field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		// Whether a text on screen holds this.
		static bool shows(string text)
		{
			return Host.Player.Texts().Any(t => t.Contains(text));
		}

		// Taps a popup's button once the popup has built it.
		static bool tapOnceShown(string name)
		{
			return Host.Player.StepUntil(() => Host.Player.Buttons().Contains(name), 300) && Host.Player.Tap(name);
		}

		// Taps a map button (one a MapType) and steps until the map it loads anew has loaded.
		static void switchMap(MapType type)
		{
			var before = UnityEngine.Object.FindObjectsOfType<MapManager>();
			Assert.True(Host.Player.Tap("mapButtons/buttons[" + (int)type + "]"));
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectsOfType<MapManager>().Any(m => !before.Contains(m) && m.DidFinishLoad), 600));
			playNewAreaClip();
		}

		// A tap skips the battle to its end phase (the win shown: the tests' battles are won), which the next tap closes.
		static void tapToTheEnd()
		{
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.Battle && SceneManager.Instance.LoadingScene == Scene.Battle, 300));
			Host.Player.TapScreen();
			Assert.True(Host.Player.StepUntil(() => Host.Player.Objects("ssBattleEnd").Any(), 300));
			Assert.DoesNotContain(Host.Player.Objects("ssBattleEnd"), o => o.EndsWith("/ssBattleEndLose"));
			Host.Player.TapScreen();
		}

		static bool reaches(Scene scene)
		{
			return Host.Player.StepUntil(() => SceneManager.Instance.currentScene == scene && SceneManager.Instance.LoadingScene == scene, 600);
		}

		// Each test starts on MyPage; one that stopped on its way leaves it elsewhere.
		static void onMyPage()
		{
			Game.Start();
			if (SceneManager.Instance.currentScene != Scene.MyPage || SceneManager.Instance.LoadingScene != Scene.MyPage)
			{
				Game.ToMyPage();
			}
		}

		// MyPage's scout button opens the map of the story progress (the first story: Normal).
		static void toMap(long nextStoryId)
		{
			onMyPage();
			me.NextStoryId = nextStoryId;
			Player.Instance.DeleteSession(SessionKey.LastMapType);
			Assert.True(Host.Player.Tap("scout"));
			Assert.True(reaches(Scene.Map));
			playNewAreaClip();
		}

		// A new area's entry clip (moved onto the map panel), which its blank played at its start, plays (and ends) as
		// the area shows, as `send mapPanel/newAnimation Replay` does for the first area.
		static void playNewAreaClip()
		{
			var clip = UnityEngine.Object.FindObjectsOfType<SsSprite>().FirstOrDefault(s => s.name == "newAnimation" && s.transform.parent.name == "mapPanel");
			if (clip != null)
			{
				clip.Replay();
			}
			Host.Player.Step(5);
		}

		// The battle's blank parts throw (see the README); with input still blocked since the start, the game's error
		// popup follows 7 seconds later and takes the game to MyPage: that is let pass here, before the next test.
		static void afterBattleToMyPage()
		{
			Host.Player.Step(240);
			Game.ToMyPage();
		}

		// A scenario's last page is shown in full and waits for a tap.
		static bool waitsOnLastPage(string text)
		{
			return Host.Player.StepUntil(() => shows("windowText: " + text) && (int)field<object>(UnityEngine.Object.FindObjectOfType<AdvPlayer>(), "mode") == 2, 600);
		}

		// The scout map: an area opens its story list; a story node with a battle plays the scenario before it page by
		// page, and the last page's tap leads to the boss.
		[Fact]
		public void MapAreaListsItsStoriesAndAStoryPlaysItsScenarioBeforeTheBoss()
		{
			toMap(1);
			Assert.Equal(MapType.Normal, Player.Instance.GetSession<MapType>(SessionKey.LastMapType));
			Assert.True(Host.Player.Tap("mapPanel/cityBase(Clone)/button"));
			Assert.True(Host.Player.StepUntil(() => shows("cityName: Harbor Town"), 300));
			Assert.True(shows("areaName: Harbor Town"));
			Assert.True(Host.Player.Tap("nodes[0]/button"));
			Assert.True(waitsOnLastPage("Our first stage is down by the water."));
			Assert.True(shows("speakerText: Rin"));
			Assert.True(Host.Player.Tap("screenButton"));
			Assert.True(reaches(Scene.PreBossBattle));
			Assert.True(shows("bossName: Rival Unit 1"));
			Assert.True(shows("level: 5"));
			Game.ToMyPage();
		}

		// A story without a battle is cleared (story/clear) as its scenario plays; played again, it offers its episode.
		[Fact]
		public void StoryWithoutABattleIsClearedByItsScenario()
		{
			toMap(2);
			// At the last story the scout map opens on the daily map; its Normal button switches to the story map.
			Assert.True(shows("title: " + MessageManager.GetMessage(MessageID.SceneTitleDailyScout)));
			Assert.True(shows("episodeName: " + StoryEpisodeMaster.GetByPK(MapIconMaster.Load().First(m => m.MapType == 2).CityId).IdString));
			// The day's story leads to its boss (story/preparation knows the daily stories).
			Assert.True(Host.Player.Tap("mapPanel/cityBase(Clone)/button") && Host.Player.StepUntil(() => Host.Player.Tap("nodes[0]/button"), 300) && reaches(Scene.PreBossBattle));
			Assert.True(shows("bossName: Rival Unit " + DailyStoryMaster.FindAll(d => d.Week == (long)System.DateTime.UtcNow.DayOfWeek).First().StoryId));
			// The day's boss grows with the player's progress (the story it is on), as a story's boss with its story.
			Assert.True(shows("level: " + me.NextStoryId * 5));
			Assert.True(Host.Player.Tap("backButton") && reaches(Scene.Map));
			playNewAreaClip();
			switchMap(MapType.Normal);
			Assert.True(Host.Player.Tap("mapPanel/cityBase(Clone)/button#2"));
			Assert.True(Host.Player.StepUntil(() => shows("cityName: Hill Town"), 300));
			Assert.True(Host.Player.Tap("nodes[0]/button"));
			Assert.True(waitsOnLastPage("Then we sing all the way up!"));
			// Past the last story.
			Assert.Equal(3, me.NextStoryId);
			Assert.True(Host.Player.Tap("screenButton"));
			// The scenario's end marks the story cleared and closes the story player.
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectOfType<AdvPlayer>() == null, 300));
			// Cleared now: its node asks before going to the episode.
			Assert.True(Host.Player.Tap("nodes[0]/button"));
			Assert.True(Host.Player.StepUntil(() => shows(MessageManager.GetMessage(MessageID.StorySelectConfirm)), 300));
			Assert.True(tapOnceShown("CanvasButton"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.Episode, 300));
			Assert.Equal(3, ((EpisodeLoadParameter)SceneManager.Instance.LoadParameter).Layer.ScenarioId);
			Game.ToMyPage();
		}

		// The map's buttons switch maps: the legend map's area lists its legend, whose node leads to the legend boss.
		[Fact]
		public void LegendMapAreaLeadsToItsBoss()
		{
			toMap(1);
			switchMap(MapType.Legend);
			Assert.True(shows("title: " + MessageManager.GetMessage(MessageID.SceneTitleLegendBoss)));
			Assert.True(Host.Player.Tap("mapPanel/cityBase(Clone)/button"));
			Assert.True(Host.Player.StepUntil(() => shows("charaName: The Lighthouse Diva"), 300));
			long wins = me.LegendWins.TryGetValue(1, out long w) ? w : 0;
			Assert.True(shows("winCount: " + wins));
			Assert.True(Host.Player.Tap("0"));
			Assert.True(reaches(Scene.PreBossBattle));
			Assert.True(shows("bossName: Lighthouse Diva"));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Any(t => System.Text.RegularExpressions.Regex.IsMatch(t, @"^hp: (\d+)/\1$")), 100));
			Game.ToMyPage();
		}

		// PreBossBattle -> Battle -> BattleResult: the battle button spends charisma and loads the battle; its phases
		// play up to the turns, a tap on the screen ends it; the result shows the rewards, and after a first win its
		// button plays the scenario after the battle and goes back to the map.
		[Fact]
		public void BossBattleSpendsCharismaAndItsResultPlaysTheScenarioAfterIt()
		{
			onMyPage();
			me.NextStoryId = 1;
			me.Stamina = me.MaxStamina;
			// As the story node's battle (StoryNode.goBattle) loads it.
			Game.Load<PreBossManager>(Scene.PreBossBattle, new StoryPreBossBattleLoadParameter(1, new RewardData[0]));
			Assert.True(shows("bossName: Rival Unit 1"));
			int before = UnityEngine.Object.FindObjectsOfType<BattleManager>().Length;
			Assert.True(Host.Player.Tap("battleButton"));
			BattleManager battle = null;
			Assert.True(Host.Player.StepUntil(() => (battle = UnityEngine.Object.FindObjectsOfType<BattleManager>().Skip(before).LastOrDefault()) != null && battle.DidFinishLoad, 300));
			Assert.Equal(me.MaxStamina - GameServer.Handlers.StoryBattleCost, me.Stamina);
			Assert.Equal(me.Money, Player.Instance.UserStatus.money);
			// The opening, versus and countdown clips run to their ends; a tap in the turns skips to the end.
			Assert.True(Host.Player.StepUntil(() => field<BattlePhase>(battle, "currentPhase") is BattleTurnPhase, 600));
			var result = battle.Battle.result;
			Assert.Equal(BattleResultManager.WinOrLose.Win, (BattleResultManager.WinOrLose)result.winOrLose);
			// The starter unit's Aoi and Mika make "Team One" (10% of its HP); a side's combos and marks count in the fight.
			Assert.Equal(battle.Battle.playerUnit.baseHp / 10, battle.Battle.combo.playerComboList.Single(c => c.comboId == 1).effectHp);
			Assert.Equal(battle.Battle.enemyUnit.baseHp + battle.Battle.combo.enemyComboList.Sum(c => c.effectHp) + battle.Battle.cardTypeEffect.enemyTypeEffectList.Sum(t => t.effectHp), battle.Battle.turn[0].beforeHp);
			// The first turn's three Cheers (team 1's cards' member skills) play one after another, a cut-in with its name each.
			int cheers = 0;
			bool named = false;
			Host.Player.StepUntil(() =>
			{
				cheers += !named && shows("memberSkillName: Cheer") ? 1 : 0;
				named = shows("memberSkillName: Cheer");
				return cheers == 3;
			}, 300);
			Assert.Equal(3, cheers);
			tapToTheEnd();
			Assert.True(reaches(Scene.BattleResult));
			Assert.True(shows("rewardExp: +" + result.reward.rewardExp));
			Assert.True(shows("rewardMoney: +" + result.reward.rewardMoney.ToString("N0")));
			Assert.True(shows("totalMoney: " + me.Money.ToString("N0")));
			// A first win: the one button plays the story's scenario after the battle, then the map asks to share.
			Assert.True(shows("label: " + MessageManager.GetMessage(MessageID.ButtonLabelEpisode)));
			Assert.True(Host.Player.Tap("CommandButton(Clone)"));
			// Fast-forward runs the pages to the end.
			Assert.True(tapOnceShown("menuButton"));
			Assert.True(Host.Player.Tap("buttonControl/buttons[1]"));
			Assert.True(reaches(Scene.Map));
			playNewAreaClip();
			Assert.True(Host.Player.StepUntil(() => shows(MessageManager.GetMessage(MessageID.ScenarioClearTwitterConfirm, "Episode 1")), 300));
			Assert.True(tapOnceShown("CanvasButton"));
			Assert.Equal(2, me.NextStoryId);
			afterBattleToMyPage();
		}

		// UserBattleCollectSetSelect -> UserBattleCollectItemSelect -> UserBattleEnemySelect -> Battle -> BattleResult:
		// a set opens its items, an item its opponents, the battle button fights the one picked for the item.
		[Fact]
		public void UserBattleFromACollectionSetToItsResult()
		{
			onMyPage();
			me.Stamina = me.MaxStamina;
			me.CollectionItems[1] = Math.Max(1, me.CollectionItems.TryGetValue(1, out long shells) ? shells : 0);
			// MyPage's side menu: user battle.
			Assert.True(Host.Player.Tap("buttons[9]"));
			Assert.True(reaches(Scene.UserBattleCollectSetSelect));
			Assert.True(shows("setName: Harbor Set"));
			// The first tap picks the set, the second opens it.
			Assert.True(Host.Player.Tap("1"));
			Assert.True(Host.Player.Tap("1"));
			Assert.True(reaches(Scene.UserBattleCollectItemSelect));
			Assert.True(shows("itemName: Sea Shell"));
			Assert.True(Host.Player.Tap("itemInfoList[0]"));
			Assert.True(Host.Player.StepUntil(() => shows("nameText: Sea Shell"), 300));
			// A Sea Shell held and no guard set on it: its Collect Guard button takes a tap.
			Assert.True(UnityEngine.Object.FindObjectsOfType<CanvasButton>().Single(b => b.GetComponentInChildren<UnityEngine.UI.Text>().text == MessageManager.GetMessage(MessageID.ButtonLabelCollectGuard)).IsEnabled);
			// Another player who holds no Sea Shell is not offered: a win would take none from it.
			var empty = Game.Server.State.CreatePlayer(Donuts.Common.Utility.GetUnixTime(), new long[0], id => (0, 0));
			empty.SetupComplete = true;
			empty.Name = "Empty Hands";
			Assert.True(tapOnceShown("CanvasButton"));
			Assert.True(reaches(Scene.UserBattleEnemySelect));
			Game.Server.State.RemovePlayer(empty);
			Assert.True(shows("itemName: Sea Shell"));
			var rival = Game.Server.State.Rivals[1];
			rival.CollectionItems[1] = 1;
			Assert.True(shows("name: " + rival.Name));
			Assert.False(shows("name: Empty Hands"));
			Assert.True(Host.Player.Tap("1"));
			long cost = Player.Instance.GetMainUnit().GetTotalCost();
			Assert.True(Host.Player.Tap("CommandButton(Clone)#3"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.Battle, 300));
			Assert.Equal(rival.Id, me.BattleLog[0].EnemyId);
			Assert.Equal(me.MaxStamina - cost, me.Stamina);
			Assert.True(me.BattleLog[0].Won);
			// The loser gives up the item that the winner takes, and its log names it.
			Assert.Equal(0, rival.CollectionItems[1]);
			Assert.Equal(1, rival.BattleLog[0].CollectionItemId);
			tapToTheEnd();
			Assert.True(reaches(Scene.BattleResult));
			Assert.True(shows("itemDescription: Sea Shell ×1"));
			Assert.True(shows("label: " + MessageManager.GetMessage(MessageID.ButtonLabelContinueBattle)));
			Assert.True(Host.Player.Tap("CommandButton(Clone)#3"));
			Assert.True(reaches(Scene.UserBattleCollectSetSelect));
			// A player listed while holding one, whose one is taken by another before the battle, gives none to a win.
			var holder = Game.Server.State.CreatePlayer(Donuts.Common.Utility.GetUnixTime(), me.Cards.Select(c => c.CardId).ToList(), id => (1, 1));
			holder.SetupComplete = true;
			holder.CollectionItems[1] = 1;
			long held = me.CollectionItems[1];
			me.Stamina = me.MaxStamina;
			Game.Load<UserBattleEnemySelectManager>(Scene.UserBattleEnemySelect, new UserBattleEnemySelectLoadParameter(1));
			Assert.True(shows("name: " + holder.Name));
			holder.CollectionItems[1] = 0;
			Assert.True(Host.Player.Tap("0"));
			Assert.True(Host.Player.Tap("CommandButton(Clone)#3"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.Battle, 300));
			Game.Server.State.RemovePlayer(holder);
			Assert.True(me.BattleLog[0].Won);
			Assert.Equal(0, me.BattleLog[0].CollectionItemId);
			Assert.Equal(held, me.CollectionItems[1]);
			tapToTheEnd();
			Assert.True(reaches(Scene.BattleResult));
			Assert.False(shows("itemDescription: Sea Shell ×1"));
			afterBattleToMyPage();
		}

		// A user battle takes the main unit's cost in charisma: with less, the battle button offers the recovery items
		// and fights none.
		[Fact]
		public void UserBattleWithoutTheUnitsCostInCharismaOffersRecovery()
		{
			onMyPage();
			me.Stamina = Player.Instance.GetMainUnit().GetTotalCost() - 1;
			me.StaminaTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			int fought = me.BattleLog.Count;
			try
			{
				// As an item's battle button (CollectItemInfo) loads it.
				Game.Load<UserBattleEnemySelectManager>(Scene.UserBattleEnemySelect, new UserBattleEnemySelectLoadParameter(1));
				Assert.True(Host.Player.Tap("CommandButton(Clone)#3"));
				Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectOfType<ItemUseListPopup>() != null, 300));
				Host.Player.Step(30);
				// The charisma items (ItemEffectType.Charisma) are offered.
				Assert.True(shows("itemName: Stamina Drink"));
				Assert.Equal(fought, me.BattleLog.Count);
				Assert.Equal(Scene.UserBattleEnemySelect, SceneManager.Instance.currentScene);
			}
			finally
			{
				me.Stamina = me.MaxStamina;
			}
			Game.ToMyPage();
		}

		// BattleLog (the battle history button of a collection set's screen): the user battles fought, and the unit
		// battles are fought with.
		[Fact]
		public void BattleLogListsTheUserBattlesFought()
		{
			onMyPage();
			me.BattleLog.Insert(0, new GameServer.BattleLogState { EnemyId = 1000002, Won = true, Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), CollectionItemId = 2, Money = 500 });
			Assert.True(Host.Player.Tap("buttons[9]"));
			Assert.True(reaches(Scene.UserBattleCollectSetSelect));
			Assert.True(Host.Player.Tap("CommandButton(Clone)"));
			Assert.True(reaches(Scene.BattleLog));
			Assert.True(shows("userName: Rival C"));
			Assert.True(shows("remarks: Old Ticket"));
			// The frame shows the main unit that battles are fought with: its name and its cards' HP.
			var unit = me.Units.First(u => (u.Flags & 1) != 0);
			Assert.True(shows("unitListName: " + unit.Name));
			Assert.True(shows("totalHp: " + me.Cards.Where(c => unit.Slots.ContainsValue(c.UserCardId)).Sum(c => c.Hp)));
			Game.ToMyPage();
		}

		// EpisodeTop: episode/main's keys and friend points, the episodes of each banner's layer; the search popup
		// lists the idols a toggle a segment, and a toggle hides its segment again.
		[Fact]
		public void EpisodeTopShowsTheEpisodesAndItsSearchTogglesFilterTheIdols()
		{
			onMyPage();
			me.FriendPoint = 120;
			Assert.True(Host.Player.Tap("episode"));
			Assert.True(reaches(Scene.EpisodeTop));
			Assert.True(shows("friendPointCountText: 120"));
			Assert.True(shows("episodeKeyCountText: " + Player.Instance.GetItemNum(43)));
			// The main story's layer (episode_layer.json) holds three episodes.
			Assert.True(shows("totalEpisodeCountText: 3"));
			Assert.True(Host.Player.Tap("searchButton"));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains("outside"), 300));
			Assert.True(shows("characterName: Rin Kazami"));
			// Rin is of the second segment, whose toggle starts on: it hides Rin, then shows Rin again.
			Assert.True(Host.Player.Tap("toggles[2]"));
			Assert.False(shows("characterName: Rin Kazami"));
			Assert.True(Host.Player.Tap("toggles[2]"));
			Assert.True(shows("characterName: Rin Kazami"));
			Assert.True(shows("characterName: Aoi Hanamura"));
			Assert.True(Host.Player.Tap("iconBase(Clone)/button"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.Episode, 300));
			Assert.Equal(1, ((EpisodeLoadParameter)SceneManager.Instance.LoadParameter).CharacterId);
			Game.ToMyPage();
		}

		// Episode: a banner lists its category's layers; a layer lists its episodes, and the new one (the first story's
		// scenario after its battle) is marked read (scenario/result) and plays.
		[Fact]
		public void EpisodeBannerListsItsLayersAndAnEpisodePlays()
		{
			onMyPage();
			me.NextStoryId = 2;
			Assert.True(Host.Player.Tap("episode"));
			Assert.True(reaches(Scene.EpisodeTop));
			Assert.True(Host.Player.Tap("bannerButton"));
			Assert.True(reaches(Scene.Episode));
			Assert.True(Host.Player.StepUntil(() => shows("text: Harbor Town"), 300));
			Assert.True(shows("label: Main Story"));
			// The first row stands picked up: a tap goes down to its episodes.
			Assert.True(Host.Player.Tap("0"));
			Assert.True(shows("label: Harbor Town"));
			Assert.True(shows("text: Street Live"));
			Assert.True(Host.Player.Tap("1"));
			Assert.True(Host.Player.Tap("1"));
			Assert.True(waitsOnLastPage("Then let us give them a song!"));
			Assert.Contains(2L, me.ReadScenarios);
			Assert.True(Host.Player.Tap("screenButton"));
			// The list's voice button offers the towns' voice packs, which the download fetches from setup/voice/result's path.
			Assert.True(tapOnceShown("voiceDownloadButton"));
			Assert.True(Host.Player.StepUntil(() => shows("Voice Download Confirm"), 300) && Host.Player.Tap("Button Label Yes"));
			Assert.True(Host.Player.StepUntil(() => shows(MessageManager.GetMessage(MessageID.DownloadComplete)), 600));
			Assert.Equal("@UTF", System.Text.Encoding.ASCII.GetString(System.IO.File.ReadAllBytes(VoiceDownloadMaster.GetByPK(1, 2).GetLocalFileName()), 0, 4));
			Game.ToMyPage();
		}

		// The map's first area, its first story: its scenario before the boss starts.
		static void openFirstStory()
		{
			toMap(1);
			Assert.True(Host.Player.Tap("mapPanel/cityBase(Clone)/button"));
			Assert.True(Host.Player.StepUntil(() => shows("areaName: Harbor Town"), 300));
			Assert.True(Host.Player.Tap("nodes[0]/button"));
		}

		// The story player's menu: the log shows the pages played, skip asks and ends it, auto plays on by itself.
		[Fact]
		public void StoryPlayerLogAutoAndSkip()
		{
			openFirstStory();
			Assert.True(waitsOnLastPage("Our first stage is down by the water."));
			Assert.True(Host.Player.Tap("menuButton"));
			Assert.True(Host.Player.Tap("buttonControl/buttons[3]"));
			var log = UnityEngine.Object.FindObjectOfType<AdvLogListPopup>();
			Assert.True(Host.Player.StepUntil(() => log.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text.Contains("So this is Harbor Town.")), 100));
			Assert.True(Host.Player.Tap("CloseButton"));
			Host.Player.Step(30);
			// Skip asks first; yes ends the scenario and the battle follows.
			Assert.True(Host.Player.Tap("buttonControl/buttons[0]"));
			Assert.True(Host.Player.StepUntil(() => shows(MessageManager.GetMessage(MessageID.ScenarioSkipConfirmWithRecollection)), 300));
			Assert.True(tapOnceShown("CanvasButton"));
			Assert.True(reaches(Scene.PreBossBattle));
			Game.ToMyPage();
			// Auto: the pages go on by themselves to the end.
			openFirstStory();
			Assert.True(tapOnceShown("menuButton"));
			Assert.True(Host.Player.Tap("buttonControl/buttons[2]"));
			Assert.True(reaches(Scene.PreBossBattle));
			Game.ToMyPage();
		}

		// The scout button of a battle result opens the map in Auto: the map type of the last visit, else Daily once the
		// last story is reached, else Normal.
		[Fact]
		public void MapInAutoTakesTheLastMapTypeElseTheProgress()
		{
			onMyPage();
			Player.Instance.DeleteSession(SessionKey.LastMapType);
			SceneManager.Instance.LoadScene(Scene.Map, new MapLoadParameter(MapType.Auto), false, true);
			Host.Player.Step(2);
			var map = UnityEngine.Object.FindObjectsOfType<MapManager>().Last();
			Host.Player.StepUntil(() => map.DidFinishLoad, 600);
			var byProgress = me.NextStoryId >= StoryMaster.Load().Max(m => m.StoryId) ? MapType.Daily : MapType.Normal;
			Assert.Equal(byProgress, field<MapType>(map, "mapType"));
			Assert.Equal(byProgress, Player.Instance.GetSession<MapType>(SessionKey.LastMapType));
			var other = byProgress == MapType.Daily ? MapType.Normal : MapType.Daily;
			Player.Instance.SetSession(SessionKey.LastMapType, other);
			SceneManager.Instance.LoadScene(Scene.Map, new MapLoadParameter(MapType.Auto), false, true);
			Host.Player.Step(2);
			map = UnityEngine.Object.FindObjectsOfType<MapManager>().Last();
			Host.Player.StepUntil(() => map.DidFinishLoad, 600);
			Assert.Equal(other, field<MapType>(map, "mapType"));
			Game.ToMyPage();
		}

		// The script format: a page is its tag lines ("BG name"), a speaker line, then dialogue in brackets over one or
		// more lines, which ends the page; blank lines between pages are skipped.
		[Fact]
		public void ScriptAnalyzerSplitsPagesSpeakersAndDialogue()
		{
			Game.Start();
			var pages = new AdvScriptAnalyzer("BG bg_001\r\nTI title_01,sub_01\r\nAoi\r\n「Hello.」\r\n\r\nMika\r\n「Two\r\nlines.」\r\n", null).Pages().ToList();
			Assert.Equal(2, pages.Count);
			Assert.Equal("bg_001", pages[0].Background);
			Assert.Equal(new[] { "title_01", "sub_01" }, pages[0].Title);
			Assert.Equal("Aoi", pages[0].SpeakerName);
			Assert.Equal("Hello.\n", pages[0].Text);
			Assert.Null(pages[1].Background);
			Assert.Equal("Mika", pages[1].SpeakerName);
			Assert.Equal("Two\nlines.\n", pages[1].Text);
		}
	}
}
