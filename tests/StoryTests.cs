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

		static T field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		// Taps the button held in a scene's field, as a player's tap on it does.
		static void tap(object owner, string name)
		{
			ExecuteEvents.Execute(field<Component>(owner, name).gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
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

		// From the scout map's story node: the pre-boss screen of the player's next story, then its battle button.
		static BattleManager fightStoryBoss(out PreBossManager preBoss)
		{
			Game.Start();
			me.Stamina = me.MaxStamina;
			long storyId = StoryMaster.Load().Where(s => s.BattleFlg != 0).Select(s => (long)s.StoryId).First();
			Game.Load<PreBossManager>(Scene.PreBossBattle, new StoryPreBossBattleLoadParameter(storyId, new RewardData[0]));
			preBoss = newest<PreBossManager>();
			var boss = field<Text>(preBoss, "bossName");
			Host.Player.StepUntil(() => boss.text.Length > 0, 600);
			tap(preBoss, "battleButton");
			Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.Battle && newest<BattleManager>() != null && newest<BattleManager>().Param != null, 300);
			return newest<BattleManager>();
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
			Game.Load<PreBossManager>(Scene.PreBossBattle, new StoryPreBossBattleLoadParameter(1, new RewardData[0]));
			var preBoss = newest<PreBossManager>();
			Host.Player.StepUntil(() => field<Text>(preBoss, "bossName").text.Length > 0, 600);
			Assert.Equal("Rival Unit 1", field<Text>(preBoss, "bossName").text);
			Assert.Equal("5", field<Text>(preBoss, "level").text);
			tap(preBoss, "battleButton");
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.Battle, 300));
			Assert.Equal(me.MaxStamina - GameServer.Handlers.StoryBattleCost, me.Stamina);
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
			battle.GetType().GetMethod("endScene", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(battle, null);
			Host.Player.StepUntil(() => newest<BattleResultManager>() != null, 100);
			var result = newest<BattleResultManager>();
			var res = ((BattleLoadParameter)SceneManager.Instance.LoadParameter).response.battle.result;
			Assert.Equal("+" + res.reward.rewardExp, field<Text>(result, "rewardExp").text);
			Assert.Equal("+" + res.reward.rewardMoney.ToString("N0"), field<Text>(result, "rewardMoney").text);
			Assert.EndsWith(me.Money.ToString("N0"), field<Text>(result, "totalMoney").text);
		}
	}
}
