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

		// MyPage's side menu opens the settings on the game panel: the name is changed through its popups (typed, then
		// confirmed) and the text speed tapped; the notification tab's panel switches the greeting notice; save sends
		// them (option/result): the server keeps the name and the notice (the device keeps the text speed; its saved
		// settings leave the server's notices out) and the next login hands the name back.
		[Fact]
		public void OptionSavesTheSettingsAndReadsThemBack()
		{
			Game.ToMyPage();
			Assert.True(Host.Player.Tap("menu"));
			Assert.True(Host.Player.Tap("buttons[12]"));
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectsOfType<OptionSceneManager>().Any(m => m.DidFinishLoad), 600));
			Assert.True(Host.Player.Tap("userName/button"));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("label: Button Label Decide")));
			Assert.True(Host.Player.TypeText("InputFieldEvent", "Renamed"));
			Assert.True(Host.Player.Tap("CanvasButton"));
			// The confirm popup, once the name popup has closed.
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("label: Button Label Yes") && !Host.Player.Texts().Contains("label: Button Label Decide")));
			Assert.True(Host.Player.Tap("CanvasButton"));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("text: Renamed")));
			Assert.True(Host.Player.Tap("textSpeed/buttons[" + (int)Option.TextSpeed.Slow + "]"));
			// The tabs are the menu's copies of its node (OptionCategory order): the fourth, the notifications.
			bool greeting = Player.Instance.Option.Notification.Greeting;
			Assert.True(Host.Player.Tap("nodeBaseList[0](Clone)/menuButton#" + ((int)OptionCategory.Notification + 1)));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("messageText: Option Notification Message Bar"), 60));
			Assert.True(Host.Player.Tap(greeting ? "greeting/buttonOff" : "greeting/buttonOn"));
			Assert.True(Host.Player.Tap("saveButton"));
			Assert.True(Host.Player.StepUntil(() => me.Name == "Renamed", 300));
			Assert.Equal(!greeting, me.Greeting);
			Assert.True(Host.Player.StepUntil(() => Player.Instance.UserStatus.userName == "Renamed"));
			Assert.Equal((int)Option.TextSpeed.Slow, Option.Load().Game.TextSpeed);
			Assert.Equal((int)Option.TextSpeed.Slow, Player.Instance.Option.Game.TextSpeed);
			// The next login (TitleManager's) hands the name back.
			Assert.Equal("Renamed", send<ResLogin>().userStatus.userName);
		}

		// MyPage's side menu opens the own profile: its carousel shows the profile (the name as the server has it,
		// changed on another device), the records and the unit; a side node's tap brings it to the middle. The home image
		// button opens the picker, whose picked-up picture's tap (its button calls OnTap) takes it as the home image; the
		// idol button leads to SelectProfileIdol.
		[Fact]
		public void PlayerInfoShowsTheOwnProfileAndItsChoices()
		{
			Game.ToMyPage();
			me.Name = "ServerName";
			Assert.True(Host.Player.Tap("menu"));
			Assert.True(Host.Player.Tap("buttons[0]"));
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectsOfType<PlayerInfoManager>().Any(m => m.DidFinishLoad), 600));
			Assert.Equal("ServerName", Player.Instance.UserStatus.userName);
			Assert.Equal("ServerName", text("userNameText"));
			Assert.Equal(me.UserCode, text("playerIdText"));
			// The first node is in the middle (no arrow to its left); the second's tap brings it there.
			Assert.DoesNotContain("arrowLeft area/arrowLeft", Host.Player.Objects("arrowLeft"));
			Assert.True(Host.Player.Tap("nodes[1]/Button"));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Objects("arrowLeft").Contains("arrowLeft area/arrowLeft"), 60));

			SaveManager.SetInt(SaveKey.BackgroundID, -1);
			Assert.True(Host.Player.Tap("changeHomeImageButton"));
			var picker = UnityEngine.Object.FindObjectOfType<SelectBackgroundManager>();
			Assert.True(picker.gameObject.activeInHierarchy);
			Assert.True(Host.Player.Send("nodeBase(Clone)", "OnTap"));
			Assert.Equal(Player.Instance.Backgrounds[0].id, SaveManager.GetInt(SaveKey.BackgroundID));
			Assert.False(picker.gameObject.activeSelf);
			Assert.True(Host.Player.Tap("changeProfileIdolButton"));
			Assert.Equal(Scene.SelectProfileIdol, SceneManager.Instance.LoadingScene);
		}

		[Fact]
		public void CreditShowsTheCreditText()
		{
			var scene = Game.Load<CreditManager>(Scene.Credit);
			Assert.True(scene.DidFinishLoad);
			Assert.StartsWith("STAFF", text("creditText"));
			// Once the text's intro has played, the pictures (downloaded) fade in turn on the two images.
			var images = (UnityEngine.UI.RawImage[])typeof(CreditManager).GetField("images", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene);
			Assert.True(Host.Player.StepUntil(() => images[0].texture != null && images[1].texture != null, 1200));
			Assert.StartsWith("ss_", images[0].texture.name);
			Assert.StartsWith("ss_", images[1].texture.name);
		}

		// Other players in the server's state (a test's friends), with their friend state removed again by gone().
		static GameServer.PlayerState other(string name)
		{
			var p = Game.Server.State.CreatePlayer(Donuts.Common.Utility.GetUnixTime(), new long[0], id => (0, 0));
			p.SetupComplete = true;
			p.Name = name;
			return p;
		}

		static void gone(params GameServer.PlayerState[] players)
		{
			var book = Game.Server.State.Friends;
			foreach (var p in players)
			{
				book.Pairs.RemoveAll(x => x.A == p.Id || x.B == p.Id);
				book.Requests.RemoveAll(q => q.From == p.Id || q.To == p.Id);
				book.Greetings.RemoveAll(g => g.From == p.Id || g.To == p.Id);
				Game.Server.State.RemovePlayer(p);
			}
		}

		// MyPage's side menu, its friend button: the friend screen on the friend tab, its lists asked (friend/list).
		static void openFriend()
		{
			Game.ToMyPage();
			Assert.True(Host.Player.Tap("menu"));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains("buttons[1]")));
			Assert.True(Host.Player.Tap("buttons[1]"));
			Assert.True(Host.Player.StepUntil(() => UnityEngine.Object.FindObjectsOfType<FriendTopManager>().Any(m => m.DidFinishLoad), 600));
			// The rows start (binding their buttons) on the next frame.
			Host.Player.Step();
		}

		// A tab's menu button (the first is the tabs' template node).
		static string tab(FriendTopManager.Type type)
		{
			return "menuButton#" + (2 + (int)type);
		}

		// The name of the friend list's row that shows the user (rows are named by their place in the list's pool, which
		// starts a row above the top when the list scrolls).
		static string row(string user)
		{
			return UnityEngine.Object.FindObjectsOfType<FriendNode>().First(n => n.gameObject.activeInHierarchy && n.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == user)).name;
		}

		// On the search tab the typed user code finds that player, whose relation button sends a friend request.
		[Fact]
		public void FriendSearchFindsThePlayerTypedAndAsksThem()
		{
			Game.Start();
			var found = other("Found");
			try
			{
				openFriend();
				Assert.True(Host.Player.Tap(tab(FriendTopManager.Type.Search)));
				Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains("searchButton")));
				// The friend tab's content (its list toggles) is hidden under the search tab's.
				Assert.DoesNotContain("toggles[1]", Host.Player.Buttons());
				Assert.True(Host.Player.TypeText("inputField", found.UserCode));
				Assert.True(Host.Player.Tap("searchButton"));
				Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("userNameText: Found")));
				Host.Player.Step();
				Assert.True(Host.Player.Tap("relationButton/button"));
				// Its confirmation's Yes sends the request.
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.StepUntil(() => Game.Server.State.Friends.Relation(me.Id, found.Id).Type == (int)RelationType.Requesting, 300));
				Assert.True(Host.Player.Answer(true));
			}
			finally
			{
				gone(found);
			}
		}

		// The friend tab's toggles list friends, requests sent and received; a sent one is cancelled, a received one
		// accepted (the list asked again: the friend listed), another refused.
		[Fact]
		public void FriendRequestsAreListedCancelledAcceptedAndRefused()
		{
			Game.Start();
			var sent = other("Asked");
			var first = other("First");
			var second = other("Second");
			var book = Game.Server.State.Friends;
			book.Request(me.Id, sent.Id);
			book.Request(first.Id, me.Id);
			book.Request(second.Id, me.Id);
			try
			{
				openFriend();
				Assert.True(Host.Player.Tap("toggles[" + (int)RelationType.Requesting + "]"));
				Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("userNameText: Asked")));
				Host.Player.Step();
				Assert.True(Host.Player.Tap("friendListManager/0/relationButton/button"));
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.StepUntil(() => !book.Requests.Any(q => q.From == me.Id), 300));
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.Tap("toggles[" + (int)RelationType.Receiving + "]"));
				Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("userNameText: First") && Host.Player.Texts().Contains("userNameText: Second")));
				// Permit, then the last confirmation.
				Host.Player.Step();
				Assert.True(Host.Player.Tap("friendListManager/" + row("First") + "/relationButton/button"));
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.StepUntil(() => book.FriendsOf(me.Id).Contains(first.Id), 300));
				Assert.True(Host.Player.Answer(true));
				// The lists asked again: one friend counted, the request gone.
				Assert.True(Host.Player.StepUntil(() => !Host.Player.Texts().Contains("userNameText: First") && Host.Player.Texts().Contains("friendCounts[0]: 1")));
				// Reject, then the last confirmation.
				Host.Player.Step();
				Assert.True(Host.Player.Tap("friendListManager/" + row("Second") + "/relationButton/button"));
				Assert.True(Host.Player.Answer(false));
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.StepUntil(() => !book.Requests.Any(q => q.To == me.Id), 300));
				Assert.DoesNotContain(second.Id, book.FriendsOf(me.Id));
				Assert.True(Host.Player.Answer(true));
			}
			finally
			{
				gone(sent, first, second);
			}
		}

		// A friend's row: its relation button releases the friend (two confirmations), its comment button sends a greeting
		// typed in the popup; the comment tab lists the greetings left for the player, whose delete button drops one.
		[Fact]
		public void FriendIsGreetedAndReleasedAndGreetingsAreDeleted()
		{
			Game.Start();
			var friend = other("Pal");
			var book = Game.Server.State.Friends;
			book.Pairs.Add((me.Id, friend.Id));
			book.Greetings.Add(new GameServer.GreetingState { Id = book.NextId++, From = friend.Id, To = me.Id, Comment = "Hi there", Time = Donuts.Common.Utility.GetUnixTime() });
			try
			{
				openFriend();
				Assert.Contains("userNameText: Pal", Host.Player.Texts());
				Assert.True(Host.Player.Tap("friendListManager/0/commentButton"));
				Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains("CanvasButton")));
				Assert.True(Host.Player.TypeText("InputFieldEvent", "Good show"));
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.StepUntil(() => book.Greetings.Any(g => g.From == me.Id && g.To == friend.Id && g.Comment == "Good show"), 300));
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.Tap("friendListManager/0/relationButton/button"));
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.StepUntil(() => !book.FriendsOf(me.Id).Contains(friend.Id), 300));
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.StepUntil(() => !Host.Player.Texts().Contains("userNameText: Pal")));
				Assert.True(Host.Player.Tap(tab(FriendTopManager.Type.Comment)));
				Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("commentText: Hi there")));
				Host.Player.Step();
				Assert.True(Host.Player.Tap("commentDeleteButton"));
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.StepUntil(() => !book.Greetings.Any(g => g.To == me.Id), 300));
				Assert.True(Host.Player.StepUntil(() => !Host.Player.Texts().Contains("commentText: Hi there")));
			}
			finally
			{
				gone(friend);
			}
		}

		[Fact]
		public void JackTopForTheEndAnimationGoesBackWhenThereIsNone()
		{
			Game.Start();
			SaveManager.DeleteKey(SaveKey.JackEventFisrtShow);
			Game.Load<JackTopManager>(Scene.JackTop, new JackTopLoadParameter(true));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.MyPage && SceneManager.Instance.LoadingScene == Scene.MyPage
				&& UnityEngine.Object.FindObjectsOfType<MyPageManager>().Any(m => m.DidFinishLoad), 600));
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
			// MyPage's event button: the running event.
			Game.ToMyPage();
			Assert.True(Host.Player.Tap("eventButton"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.JackTop, 600));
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
			// Rested: a battle takes its stamina (earlier tests may have spent it); MyPage brings the rested status in.
			Game.Start();
			me.Stamina = me.MaxStamina;
			me.StaminaTime = Donuts.Common.Utility.GetUnixTime();
			Game.ToMyPage();
			toMap();
			var sites = UnityEngine.Object.FindObjectsOfType<JackMapSite>().ToList();
			int site = sites.FindIndex(s => s.SiteType == JackMapSite.Type.Normal && s.Site.CanAttack(me.JackTeamId));
			Assert.True(Host.Player.Tap("siteBase(Clone)/button#" + (site + 1)));
			// The popup, once its site is set (its title) and it has slid in.
			Assert.True(Host.Player.StepUntil(() => text("Title") == sites[site].Site.Master.Name, 600) && Host.Player.PopupsSettled());
			Assert.True(Host.Player.Tap("JackMapPopupManager/battleButton"));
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

			// The gimmicks (m_jack_battle_gimmick): an attack one and an HP one picked, paid for at the battle.
			Assert.True(Host.Player.PopupsSettled() && Host.Player.Tap("gimmickButton"));
			Assert.True(Host.Player.StepUntil(() => text("cost") == "0", 300) && Host.Player.PopupsSettled() && Host.Player.Tap("atkGroup/itemNodeBase(Clone)"));
			Assert.True(Host.Player.Tap("hpGroup/itemNodeBase(Clone)") && text("cost") == "2000");
			Assert.True(Host.Player.Tap("JackBattleGimmickMenuManager/okButton"));
			Assert.True(Host.Player.StepUntil(() => text("atkUpText") == "10%" && text("hpUpText") == "10%", 300));
			money = me.Money;

			long points = me.JackEventPoint, boost = me.JackBoost;
			// The battle button, shown again once the new rival's panel has come in.
			Assert.True(Host.Player.StepUntil(() => Host.Player.Objects("battleButton").Contains("battleButton area/battleButton"), 300));
			Assert.True(Host.Player.Tap("enemyPanel/battleButton"));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains("consumeBattleButton"), 300));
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
			Assert.True(res.battle.result.reward.rewardExp > 0);
			Assert.Equal(money - 2000 + res.battle.result.reward.rewardMoney, me.Money);
			Assert.True(Host.Player.Tap("tapToNextButton"));
			Assert.True(Host.Player.Tap("tapToNextButton"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.JackMap, 600));
			Assert.True(Host.Player.StepUntil(() => text("boostPointText") == me.JackBoost.ToString("D2") + "/03", 300));

			// The first round's time over, JackTop shows its team ranking (the points each team won in it); at the event's
			// end the last round's, then the event end's.
			var clock = Game.Server.Now;
			try
			{
				long at = jack.RoundEnd(1) + 1;
				Game.Server.Now = () => at;
				Game.Load<JackTopManager>(Scene.JackTop);
				Assert.True(Host.Player.StepUntil(() => text("title") == "1st" && text("Point") == jack.RoundScores[0].Values.Max().ToString(), 600));
				Assert.True(Host.Player.Send("RoundEnd(Clone)", "ShowTapToNext"));
				at = jack.EndTime + 1;
				Game.Load<JackTopManager>(Scene.JackTop);
				Assert.True(Host.Player.StepUntil(() => text("title") == "3rd", 600) && Host.Player.Send("RoundEnd(Clone)", "ShowTapToNext") && Host.Player.Tap("tapToNext"));
				Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains("OK"), 300) && Host.Player.PopupsSettled() && Host.Player.Tap("OK"));
				Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains("screenButton"), 600) && Host.Player.Tap("screenButton"));
				Assert.True(Host.Player.StepUntil(() => text("characterNameText") == CharacterMaster.GetByPK(me.JackCharacterId).CharacterName, 600));
			}
			finally
			{
				Game.Server.Now = clock;
				Game.Server.State.Jack = new GameServer.JackEventState();
				me.JackRoundShown = 0;
			}
		}
	}
}
