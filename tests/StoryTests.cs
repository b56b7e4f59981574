using System;
using System.Linq;
using System.Reflection;
using Donuts.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// The story group: the scout map, story boss battles and their results, user battles, the episode top and the
	// story player, each loaded as the button that leads to it does.
	public class StoryTests
	{
		// Scenes that stop for want of scene content stay behind; the one loaded last is the newest.
		static T newest<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault();
		}

		// Steps until a Battle root newer than the `before` ones has started with its load parameter.
		static BattleManager newBattle(int before)
		{
			Func<BattleManager> found = () => UnityEngine.Object.FindObjectsOfType<BattleManager>().Skip(before).LastOrDefault();
			Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.Battle && found() != null && found().Param != null, 300);
			return found();
		}

		static T field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		// Taps the button held in a scene's field, as a player's tap on it does.
		static void tap(object owner, string name)
		{
			ExecuteEvents.Execute(field<Component>(owner, name).gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
		}

		// Loads a scene as its button does; a scene already on its way (a load that stopped) is left for MyPage first,
		// as its MyPage button does, so that the scene loads anew.
		static T load<T>(Scene scene, ISceneLoadParameter parameter = null) where T : SceneBase
		{
			Game.Start();
			if (SceneManager.Instance.LoadingScene == scene)
			{
				Game.ToMyPage();
			}
			Game.Load<T>(scene, parameter);
			return newest<T>();
		}

		// As the map's own area buttons (MapButtons) load it: a reload when the map is already on its way.
		static void loadMap(MapType type)
		{
			SceneManager.Instance.LoadScene(Scene.Map, new MapLoadParameter(type), false, true);
			Host.Player.Step(2);
		}

		static GameServer.PlayerState me
		{
			get { return Game.Server.State.Find(Donuts.Network.ApiClient.Instance.UserId); }
		}

		// As a story node of the scout map leads to it: the pre-boss screen of the first battle story, then its battle button.
		static BattleManager fightStoryBoss(out PreBossManager preBoss)
		{
			Game.Start();
			me.Stamina = me.MaxStamina;
			long storyId = StoryMaster.Load().Where(s => s.BattleFlg != 0).Select(s => (long)s.StoryId).First();
			load<PreBossManager>(Scene.PreBossBattle, new StoryPreBossBattleLoadParameter(storyId, new RewardData[0]));
			preBoss = newest<PreBossManager>();
			var boss = field<Text>(preBoss, "bossName");
			Host.Player.StepUntil(() => boss.text.Length > 0, 600);
			int before = UnityEngine.Object.FindObjectsOfType<BattleManager>().Length;
			tap(preBoss, "battleButton");
			return newBattle(before);
		}

		[Fact]
		public void MapAsksTheStoryProgressAndKeepsTheMapType()
		{
			Game.Start();
			Player.Instance.DeleteSession(SessionKey.LastMapType);
			loadMap(MapType.Normal);
			Host.Player.StepUntil(() => Player.Instance.GetSession<MapType>(SessionKey.LastMapType, MapType.Legend) == MapType.Normal, 600);
			Assert.Equal(MapType.Normal, Player.Instance.GetSession<MapType>(SessionKey.LastMapType, MapType.Legend));
			Assert.NotEqual(0, me.NextStoryId);
		}

		// The scout button of a battle result opens the map in Auto: the map type of the last visit, else Daily once the
		// last story is reached, else Normal.
		[Fact]
		public void MapInAutoTakesTheLastMapTypeElseTheProgress()
		{
			Game.Start();
			Player.Instance.DeleteSession(SessionKey.LastMapType);
			loadMap(MapType.Auto);
			var map = newest<MapManager>();
			Host.Player.StepUntil(() => field<MapType>(map, "mapType") != MapType.Auto, 600);
			var byProgress = me.NextStoryId >= StoryMaster.Load().Max(m => m.StoryId) ? MapType.Daily : MapType.Normal;
			Assert.Equal(byProgress, field<MapType>(map, "mapType"));
			Assert.Equal(byProgress, Player.Instance.GetSession<MapType>(SessionKey.LastMapType));
			var other = byProgress == MapType.Daily ? MapType.Normal : MapType.Daily;
			Player.Instance.SetSession(SessionKey.LastMapType, other);
			loadMap(MapType.Auto);
			map = newest<MapManager>();
			Host.Player.StepUntil(() => field<MapType>(map, "mapType") != MapType.Auto, 600);
			Assert.Equal(other, field<MapType>(map, "mapType"));
		}

		[Fact]
		public void LegendMapShowsTheLegendAreas()
		{
			Game.Start();
			loadMap(MapType.Legend);
			var map = newest<MapManager>();
			Host.Player.StepUntil(() => map.GetComponentsInChildren<UnitCity>().Length > 1, 600);
			Assert.Equal(MessageManager.GetMessage(MessageID.SceneTitleLegendBoss), field<Text>(map, "title").text);
			// The legend area of the master (map type 4) stands on the map panel at its icon's place.
			var icon = MapIconMaster.FindAll(m => m.MapType == 4).First();
			var panel = field<Component>(map, "mapPanel").transform;
			Assert.Contains(panel.GetComponentsInChildren<UnitCity>(), c => c.transform.localPosition.x == icon.PositionX);
		}

		[Fact]
		public void PreBossBattleShowsTheBossAndItsBattleButtonSpendsCharisma()
		{
			Game.Start();
			me.Stamina = me.MaxStamina;
			load<PreBossManager>(Scene.PreBossBattle, new StoryPreBossBattleLoadParameter(1, new RewardData[0]));
			var preBoss = newest<PreBossManager>();
			Host.Player.StepUntil(() => field<Text>(preBoss, "bossName").text.Length > 0, 600);
			Assert.Equal("Rival Unit 1", field<Text>(preBoss, "bossName").text);
			Assert.Equal("5", field<Text>(preBoss, "level").text);
			tap(preBoss, "battleButton");
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.Battle, 300));
			Assert.Equal(me.MaxStamina - GameServer.Handlers.StoryBattleCost, me.Stamina);
			// The status after the battle is the player's now.
			Assert.Equal(me.Money, Player.Instance.UserStatus.money);
			Assert.Equal(me.Exp, Player.Instance.UserStatus.exp);
		}

		// As a legend node of the legend map leads to it: the legend boss with the player's wins over it.
		[Fact]
		public void PreBossBattleShowsTheLegendBossAndFightsIt()
		{
			Game.Start();
			me.Stamina = me.MaxStamina;
			long wins = me.LegendWins.TryGetValue(1, out long w) ? w : 0;
			load<PreBossManager>(Scene.PreBossBattle, new LegendPreBossBattleLoadParameter(1));
			var preBoss = newest<PreBossManager>();
			var hp = field<Text>(preBoss, "hp");
			Host.Player.StepUntil(() => hp.text.Length > 0, 600);
			Assert.Equal(LegendMaster.GetByPK(1).BossName, field<Text>(preBoss, "bossName").text);
			Assert.Equal(wins.ToString(), field<Text>(preBoss, "winCount").text);
			Assert.Matches(@"^(\d+)/\1$", hp.text);
			// Before a first win the scenario after the battle is kept for the result screen.
			Assert.Equal(wins == 0 ? "legend_001_03.txt" : null, Player.Instance.GetSession<string>(SessionKey.LegendBossScenarioFileName));
			int before = UnityEngine.Object.FindObjectsOfType<BattleManager>().Length;
			tap(preBoss, "battleButton");
			var battle = newBattle(before);
			Assert.Equal(BattleManager.Type.Legend, battle.Param.type);
			Assert.Equal(wins + (battle.Battle.result.winOrLose == 1 ? 1 : 0), me.LegendWins.TryGetValue(1, out w) ? w : 0);
		}

		[Fact]
		public void BattleTakesTheFightItWasLoadedWith()
		{
			PreBossManager preBoss;
			var battle = fightStoryBoss(out preBoss);
			Assert.Equal(BattleManager.Type.Scenario, battle.Param.type);
			var turns = battle.Battle.turn;
			Assert.NotEmpty(turns);
			// The side that lost ends at 0 HP in the last turn.
			Assert.Equal(0, turns.Last().afterHp);
			Assert.Equal(battle.Battle.result.winOrLose == 1 ? 1 : 2, turns.Last().attacker);
		}

		[Fact]
		public void BattleResultShowsTheRewards()
		{
			PreBossManager preBoss;
			var battle = fightStoryBoss(out preBoss);
			// The last battle phase's end, which the scene's phases would raise.
			int before = UnityEngine.Object.FindObjectsOfType<BattleResultManager>().Length;
			battle.GetType().GetMethod("endScene", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(battle, null);
			Host.Player.StepUntil(() => UnityEngine.Object.FindObjectsOfType<BattleResultManager>().Length > before, 100);
			var result = newest<BattleResultManager>();
			Host.Player.StepUntil(() => field<Text>(result, "rewardExp").text.Length > 0, 100);
			var res = ((BattleLoadParameter)SceneManager.Instance.LoadParameter).response.battle.result;
			Assert.Equal("+" + res.reward.rewardExp, field<Text>(result, "rewardExp").text);
			Assert.Equal("+" + res.reward.rewardMoney.ToString("N0"), field<Text>(result, "rewardMoney").text);
			Assert.EndsWith(me.Money.ToString("N0"), field<Text>(result, "totalMoney").text);
			// The word of a win or a loss.
			bool won = res.winOrLose == (int)BattleResultManager.WinOrLose.Win;
			Assert.Same(field<Sprite>(result, won ? "winSprite" : "loseSprite"), field<Image>(result, "winOrLoseWord").sprite);
		}
	
		// A command button's prefab wires its Button's click to UnitButton.OnClick; this does what that tap does.
		static void tapCommandButton(object owner, MessageID label)
		{
			field<ButtonGroupManager>(owner, "buttonGroupManager").GetComponentsInChildren<CommandButton>()
				.First(b => b.GetComponentsInChildren<Text>().Any(t => t.text == MessageManager.GetMessage(label))).OnClick();
		}

		[Fact]
		public void BattleLogShowsTheUnitToBattleWith()
		{
			load<BattleLogManager>(Scene.BattleLog);
			var log = newest<BattleLogManager>();
			var frame = field<UnitChangeFrame>(log, "unitChangeFrame");
			var totalHp = field<Text>(frame, "totalHp");
			Assert.True(Host.Player.StepUntil(() => totalHp.text.Length > 0, 600));
			// The frame shows the main unit that battles are fought with: its name, and a total of its cards' HP.
			Assert.Equal(Player.Instance.GetMainUnit().unitName, field<Text>(frame, "unitListName").text);
			Assert.True(long.Parse(totalHp.text) > 0);
			Assert.Equal(me.Cards.Where(c => me.Units.First(u => (u.Flags & 1) != 0).Slots.ContainsValue(c.UserCardId)).Sum(c => c.Hp).ToString(), totalHp.text);
		}

		[Fact]
		public void CollectSetSelectLeadsToTheBattleLog()
		{
			load<UserBattleCollectSetManager>(Scene.UserBattleCollectSetSelect);
			var select = newest<UserBattleCollectSetManager>();
			var bar = field<Text>(field<MessageBar>(select, "messageBar"), "messageText");
			Host.Player.StepUntil(() => field<ButtonGroupManager>(select, "buttonGroupManager").GetComponentsInChildren<CommandButton>().Length > 0, 600);
			Assert.Equal(MessageManager.GetMessage(MessageID.UserBattleSelectSetOrCollectGuard), bar.text);
			tapCommandButton(select, MessageID.ButtonLabelBattleHistory);
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.BattleLog, 300));
		}

		[Fact]
		public void CollectItemSelectShowsTheSetAndGoesBack()
		{
			Game.Start();
			load<UserBattleCollectItemManager>(Scene.UserBattleCollectItemSelect, new UserBattleCollectItemLoadParameter(1));
			var item = newest<UserBattleCollectItemManager>();
			Assert.True(Host.Player.StepUntil(() => item.DidFinishLoad, 600));
			Assert.Equal(Scene.UserBattleCollectItemSelect, SceneManager.Instance.currentScene);
			Assert.Equal(MessageManager.GetMessage(MessageID.UserBattleSelectItemOrCollectGuard), field<Text>(field<MessageBar>(item, "messageBar"), "messageText").text);
			var items = field<System.Collections.Generic.List<NetworkModel.UserCollectionItem>>(field<CollectItemsPanel>(item, "collectItemsPanel"), "userCollectionItemList");
			Assert.Equal(CollectionItemMaster.FindAll(m => m.CollectionSetId == 1).Select(m => (long)m.CollectionItemId), items.Select(i => i.collectionItemId));
			tap(item, "collectionSetButton");
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene != Scene.UserBattleCollectItemSelect, 300));
		}

		[Fact]
		public void EnemySelectListsTheOpponents()
		{
			load<UserBattleEnemySelectManager>(Scene.UserBattleEnemySelect, new UserBattleEnemySelectLoadParameter(1));
			var select = newest<UserBattleEnemySelectManager>();
			Host.Player.StepUntil(() => field<System.Collections.Generic.List<NetworkModel.Enemy>>(select, "enemyList").Count > 0, 600);
			var enemies = field<System.Collections.Generic.List<NetworkModel.Enemy>>(select, "enemyList");
			// The opponents the server offers (computer players besides other players), never the player.
			Assert.Equal(Game.Server.State.Rivals.Select(x => x.Id), enemies.Select(e => e.userId));
			Assert.Equal(Game.Server.State.Rivals.Select(x => x.Name), enemies.Select(e => e.userName));
		}

		[Fact]
		public void EpisodeTopShowsTheKeysAndFriendPoints()
		{
			Game.Start();
			me.FriendPoint = 120;
			load<EpisodeTopManager>(Scene.EpisodeTop);
			var top = newest<EpisodeTopManager>();
			var friendPoints = field<Text>(top, "friendPointCountText");
			Host.Player.StepUntil(() => friendPoints.text.Length > 0, 600);
			Assert.Equal("120", friendPoints.text);
			Assert.Equal(Player.Instance.GetItemNum(43).ToString(), field<Text>(top, "episodeKeyCountText").text);
		}

		// As a story node plays a story's scenario: the script is fetched from the server and played page by page;
		// the last page waits for a tap, which ends the player.
		[Fact]
		public void EpisodePlaysTheScenarioToItsEnd()
		{
			Game.Start();
			AdvPlayer player = null;
			bool finished = false;
			AdvPlayer.CreateInstance(ScenarioMaster.GetByPK(2).TxtPath, p =>
			{
				player = p;
				p.Finish += () => finished = true;
				p.Play(true, true, true, AdvPlayer.SkipType.HasRecollection);
			});
			Assert.True(Host.Player.StepUntil(() => player != null, 300));
			var performer = field<AdvPerformer>(player, "performer");
			var text = field<Text>(performer, "windowText");
			Assert.True(Host.Player.StepUntil(() => text.text == "Then let us give them a song!\nOne they will remember.\n", 600));
			Assert.Equal("Mika", field<Text>(performer, "speakerText").text);
			Assert.False(finished);
			Host.Player.StepUntil(() => (int)field<object>(player, "mode") == 2, 300);
			tap(player, "screenButton");
			Assert.True(finished);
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
