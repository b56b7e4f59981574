using System;
using System.Linq;
using System.Reflection;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The team event's scenes (JackTop, JackCharacterSelect, JackMap, JackBattlePreparation, JackBattleResult), the
	// profile (PlayerInfo), the settings (Option), the friend screen and the credits, each loaded as its button does.
	public class EventsTests : IDisposable
	{
		// Each test leaves for MyPage, as the header's home button does, so the next one starts from there.
		public void Dispose()
		{
			Game.ToMyPage();
		}

		// A request as the game's own code makes it (the callers named at each use), answered by the server stand-in.
		static T send<T>(params IParamElement[] param) where T : BaseResponse
		{
			T res = null;
			Error error = null;
			var request = ApiClient.Instance.MakeRequest<T>(param);
			request.OnSuccess += r => res = r;
			request.OnError -= request.DefaultError;
			request.OnError += e => error = e;
			ConnectingManager.Instance.StartCoroutine(request.Connect());
			Host.Player.StepUntil(() => res != null || error != null, 300);
			Assert.True(error == null, error == null ? null : error.errorMessage);
			return res;
		}

		static GameServer.PlayerState me
		{
			get { return Game.Server.State.Find(ApiClient.Instance.UserId); }
		}

		// JackTop's start plays the event's opening story the first time (its page taken by a tap) and opens the
		// character choice; the first icon's decide popup (OK) enters its team (jack/characterselect) and goes back to
		// JackTop.
		static void chooseCharacter()
		{
			Game.Load<JackTopManager>(Scene.JackTop);
			Assert.True(Host.Player.Tap("startButton"));
			// The story player, its script read, stands by on its (only) page for the tap.
			var mode = typeof(AdvPlayer).GetField("mode", BindingFlags.Instance | BindingFlags.NonPublic);
			var pages = typeof(AdvPlayer).GetField("enumerator", BindingFlags.Instance | BindingFlags.NonPublic);
			if (Host.Player.StepUntil(() => UnityEngine.Object.FindObjectOfType<AdvPlayer>() is AdvPlayer adv && pages.GetValue(adv) != null && (int)mode.GetValue(adv) == 2, 300))
			{
				Assert.True(Host.Player.Tap("screenButton"));
			}
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.JackCharacterSelect, 600));
			Assert.True(Host.Player.Tap("characterNodeBase(Clone)"));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains("OK"), 300));
			Assert.True(Host.Player.Tap("OK"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.JackTop && me.JackTeamId != 0, 600));
		}

		// The map from JackTop's start button (the event entered, through the screen when it is not yet).
		static JackMapManager toMap()
		{
			Game.Start();
			if (me.JackTeamId == 0)
			{
				chooseCharacter();
			}
			else
			{
				Game.Load<JackTopManager>(Scene.JackTop);
			}
			var before = UnityEngine.Object.FindObjectsOfType<JackMapManager>();
			Assert.True(Host.Player.Tap("startButton"));
			JackMapManager map = null;
			Assert.True(Host.Player.StepUntil(() => (map = UnityEngine.Object.FindObjectsOfType<JackMapManager>().LastOrDefault(m => !before.Contains(m))) != null && map.DidFinishLoad, 600));
			return map;
		}

		// The text of the object of that name on screen (the nth of that name).
		static string text(string objectName, int nth = 0)
		{
			var line = Host.Player.Texts().Where(t => t.StartsWith(objectName + ": ", StringComparison.Ordinal)).Skip(nth).FirstOrDefault();
			return line == null ? null : line.Substring(objectName.Length + 2);
		}

		// The game panel's name is changed through its popups (typed, then confirmed), the text speed is tapped, and
		// save sends them; the server keeps the name and the next login hands it back.
		[Fact]
		public void OptionSavesTheSettingsAndReadsThemBack()
		{
			var manager = Game.Load<OptionSceneManager>(Scene.Option);
			Assert.True(manager.DidFinishLoad);
			Assert.True(Host.Player.Tap("userName/button"));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("label: Button Label Decide")));
			Assert.True(Host.Player.TypeText("InputFieldEvent", "Renamed"));
			Assert.True(Host.Player.Tap("CanvasButton"));
			// The confirm popup, once the name popup has closed.
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("label: Button Label Yes") && !Host.Player.Texts().Contains("label: Button Label Decide")));
			Assert.True(Host.Player.Tap("CanvasButton"));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("text: Renamed")));
			Assert.True(Host.Player.Tap("textSpeed/buttons[" + (int)Option.TextSpeed.Slow + "]"));
			Assert.True(Host.Player.Tap("saveButton"));
			Assert.True(Host.Player.StepUntil(() => me.Name == "Renamed", 300));
			Assert.True(Host.Player.StepUntil(() => Player.Instance.UserStatus.userName == "Renamed"));
			Assert.Equal((int)Option.TextSpeed.Slow, Option.Load().Game.TextSpeed);
			Assert.Equal((int)Option.TextSpeed.Slow, Player.Instance.Option.Game.TextSpeed);
			// The next login (TitleManager's) hands the name back.
			Assert.Equal("Renamed", send<ResLogin>().userStatus.userName);
		}

		[Fact]
		public void PlayerInfoShowsTheOwnProfileAndLeadsToTheIdolChoice()
		{
			Game.Start();
			// The name as changed elsewhere (another device): the profile brings it in.
			me.Name = "ServerName";
			var scene = Game.Load<PlayerInfoManager>(Scene.PlayerInfo);
			Assert.Equal("ServerName", Player.Instance.UserStatus.userName);
			// The home image button opens the picker; a tap on the picked-up picture (its button calls OnTap) keeps its id.
			SaveManager.SetInt(SaveKey.BackgroundID, -1);
			Assert.True(Host.Player.Tap("changeHomeImageButton"));
			var picker = UnityEngine.Object.FindObjectOfType<SelectBackgroundManager>();
			Assert.True(picker.gameObject.activeInHierarchy);
			var picture = UnityEngine.Object.FindObjectsOfType<SelectBackgroundNode>().Single(n => n.IsPickuped);
			picture.OnTap();
			Assert.Equal(Player.Instance.Backgrounds[0].id, SaveManager.GetInt(SaveKey.BackgroundID));
			Assert.False(picker.gameObject.activeSelf);
			// The own profile's buttons are bound: the idol button leads to SelectProfileIdol.
			Assert.True(Host.Player.Tap("changeProfileIdolButton"));
			Assert.Equal(Scene.SelectProfileIdol, SceneManager.Instance.LoadingScene);
		}

		[Fact]
		public void CreditShowsTheCreditText()
		{
			var scene = Game.Load<CreditManager>(Scene.Credit);
			Assert.True(scene.DidFinishLoad);
			Assert.StartsWith("STAFF", text("creditText"));
		}

		// The friend screen (as the menu's friend button opens it) loads on the friend tab, its lists asked (friend/list);
		// on the search tab the typed user code finds that player, whose relation button sends a friend request.
		[Fact]
		public void FriendSearchFindsThePlayerTypedAndAsksThem()
		{
			Game.Start();
			var other = Game.Server.State.CreatePlayer(Donuts.Common.Utility.GetUnixTime(), new long[0], id => (0, 0));
			other.SetupComplete = true;
			try
			{
				var scene = Game.Load<FriendTopManager>(Scene.Friend, new FriendTopLoadParameter(FriendTopManager.Type.Friend));
				Assert.True(scene.DidFinishLoad);
				Assert.True(Host.Player.Tap("menuButton#" + (1 + (int)FriendTopManager.Type.Search)));
				Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains("searchButton")));
				Assert.True(Host.Player.TypeText("inputField", other.UserCode));
				Assert.True(Host.Player.Tap("searchButton"));
				Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("userNameText: " + other.Name)));
				// The found player's row starts (binding its buttons) on the next frame.
				Host.Player.Step();
				Assert.True(Host.Player.Tap("relationButton/button"));
				// Its confirmation's Yes sends the request.
				Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains("CanvasButton")));
				Host.Player.Step();
				Assert.True(Host.Player.Tap("Button Label Yes"));
				Assert.True(Host.Player.StepUntil(() => Game.Server.State.Friends.Relation(me.Id, other.Id).Type == (int)RelationType.Requesting, 300));
			}
			finally
			{
				Game.Server.State.RemovePlayer(other);
			}
		}

		[Fact]
		public void JackTopForTheEndAnimationGoesBackWhenThereIsNone()
		{
			Game.Start();
			SaveManager.DeleteKey(SaveKey.JackEventFisrtShow);
			Game.Load<JackTopManager>(Scene.JackTop, new JackTopLoadParameter(true));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.MyPage, 300));
			Assert.Equal((int)JackSceneBase.FirstShowType.EventEnd, SaveManager.GetInt(SaveKey.JackEventFisrtShow));
		}

		// JackTop (jack/top: the event open, not entered): its start button plays the event's opening story once and
		// opens the character choice, a panel a team of the master; a character's decide popup enters its team and
		// goes back to JackTop, whose start now opens the map: the round and the boost.
		[Fact]
		public void JackTopEntersTheTeamOfTheCharacterChosenAndOpensTheMap()
		{
			Game.Start();
			me.JackTeamId = 0;
			SaveManager.DeleteKey(SaveKey.JackEventFisrtShow);
			Game.Load<JackTopManager>(Scene.JackTop);
			Assert.True(Game.Server.State.Jack.Begun);
			chooseCharacter();
			Assert.Equal(MasterBase<JackCharacterMaster>.Load().First(c => c.TeamId == 1 && c.Lineup == 1).TeamId, me.JackTeamId);
			toMap();
			Assert.Equal("1/3", text("roundId"));
			Assert.Equal(MessageID.MediaJack, Player.Instance.EventCP.Name);
			Assert.Equal(me.JackBoost, Player.Instance.EventCP.currentNum);
		}

		// A site of the map that the team may attack (by the game's own rule, SiteInfo.CanAttack) opens its popup, whose
		// battle button prepares the battle (kept for resume); the rival change spends money for another rival; the
		// battle button's boost choice (use one: points doubled) fights the battle, which plays to its end; the result
		// counts the points and its taps go back to the map.
		[Fact]
		public void JackSiteBattleFromThePopupToTheResult()
		{
			var map = toMap();
			// Rested: a battle takes its stamina (earlier tests may have spent it).
			me.Stamina = me.MaxStamina;
			me.StaminaTime = Donuts.Common.Utility.GetUnixTime();
			var sites = UnityEngine.Object.FindObjectsOfType<JackMapSite>().ToList();
			int site = sites.FindIndex(s => s.SiteType == JackMapSite.Type.Normal && s.Site.CanAttack(me.JackTeamId));
			Assert.True(Host.Player.Tap("siteBase(Clone)/button#" + (site + 1)));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains("battleButton"), 300));
			Assert.True(Host.Player.Tap("battleButton"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.JackBattlePreparation, 600));
			var kept = Donuts.Datas.Json.Parse<JackBattleLoadParameter>(SaveManager.GetString(SaveKey.JackBattleStatus, string.Empty));
			Assert.True(kept.IsUser);
			Assert.Equal(sites[site].Site.siteId, me.JackSiteId);

			string rival = text("userName", 1);
			long money = me.Money;
			Assert.True(Host.Player.Tap("enemyChangeButton"));
			Assert.True(Host.Player.Tap("okButton"));
			Assert.True(Host.Player.StepUntil(() => text("userName", 1) == rival + "-1", 300));
			Assert.True(me.Money < money);

			long points = me.JackEventPoint, boost = me.JackBoost;
			Assert.True(Host.Player.StepUntil(() => Host.Player.Tap("battleButton") && Host.Player.Buttons().Contains("consumeBattleButton"), 300));
			Assert.True(Host.Player.Tap("consumeBattleButton"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.Battle, 600));
			// The battle plays to its end phase (the win or loss shown), which a tap closes.
			Assert.True(Host.Player.StepUntil(() => Host.Player.Objects("ssBattleEnd").Any(), 3000));
			Host.Player.TapScreen();
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.JackBattleResult, 600));
			var res = (ResJackBattleUserResult)((BattleLoadParameter)SceneManager.Instance.LoadParameter).response;
			Assert.Equal(boost - 1, me.JackBoost);
			Assert.Equal(points + res.getEventPoint, me.JackEventPoint);
			var jack = Game.Server.State.Jack;
			Assert.Equal((res.battle.result.winOrLose == 1 ? jack.PointWin : jack.PointLose) * 2, res.getEventPoint);
			Assert.Equal(res.battle.result.winOrLose == 1, Game.Server.State.Jack.Sites[res.siteId].Now == me.JackTeamId);
			Assert.Equal(res.straightWins.ToString(), text("straightWins"));
			Assert.True(Host.Player.Tap("tapToNextButton"));
			Assert.True(Host.Player.Tap("tapToNextButton"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.JackMap, 600));
		}
	}
}
