using System;
using System.Linq;
using Donuts.Network;
using NetworkModel;
using Xunit;

namespace Tests
{
	// Title (login with the stored user, account transfer, a new player's tutorial), LoginBonus, MyPage, SNS, Download.
	public class AccountTests
	{
		static bool requestSucceeds()
		{
			bool? ok = null;
			var request = ApiClient.Instance.MakeRequest<ResPresentBox>();
			request.OnSuccess += r => ok = true;
			request.OnError += e => ok = false;
			ConnectingManager.Instance.StartCoroutine(request.Connect());
			Host.Player.StepUntil(() => ok != null, 300);
			return ok == true;
		}

		static bool shows(string text)
		{
			return Host.Player.Texts().Any(t => t.EndsWith(": " + text));
		}

		static bool showsLabel(MessageID label)
		{
			return shows(MessageManager.GetMessage(label));
		}

		// A player taps once the popups on screen have slid in or out (the game blocks input until then).
		static bool tap(string name)
		{
			return Host.Player.PopupsSettled() && Host.Player.Tap(name);
		}

		// Title as a player finds it: loaded, its fade ended (the clip's event), the menu open.
		static void openTitleMenu()
		{
			Game.Load<TitleManager>(Scene.Title);
			Assert.True(Host.Player.Send("OnFadeComplete"));
			Assert.True(tap("menuButton"));
		}

		// The title menu's transfer button, then "ID and password": the code and password typed, decide.
		static void transfer(string code, string password)
		{
			Assert.True(tap("inheritButton"));
			Assert.True(Host.Player.StepUntil(() => showsLabel(MessageID.ButtonLabelIdPassword), 300));
			Assert.True(tap(MessageManager.GetMessage(MessageID.ButtonLabelIdPassword)));
			Assert.True(Host.Player.StepUntil(() => showsLabel(MessageID.ButtonLabelDecide), 300));
			Assert.True(Host.Player.PopupsSettled() && Host.Player.TypeText("InputFieldEvent[0]", code));
			Assert.True(Host.Player.TypeText("InputFieldEvent[1]", password));
			Assert.True(Host.Player.Answer(true));
		}

		// The start button; a device whose downloaded files are missing is asked to repair them first (OK).
		static void tapStart(Func<bool> until)
		{
			Assert.True(tap("startButton"));
			Assert.True(Host.Player.StepUntil(() => until() || shows(MessageManager.GetMessage(MessageID.RepairResources)), 900));
			if (!until())
			{
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.StepUntil(until, 900));
			}
		}

		// A known player logs in with the stored user and key and goes on to MyPage, not to the tutorial.
		[Fact]
		public void TitleLogsInWithTheStoredUser()
		{
			Game.Start();
			long user = ApiClient.Instance.UserId;
			Game.Load<TitleManager>(Scene.Title);
			Host.Player.Send("OnFadeComplete");
			tapStart(() => SceneManager.Instance.LoadingScene == Scene.MyPage);
			Assert.Single(Game.Server.State.Players);
			Assert.Equal(user, ApiClient.Instance.UserId);
			Assert.False(TutorialManager.Instance.InTutorial);
			Game.ToMyPage();
		}

		// The transfer popup: a wrong password shows the server's error and leaves the account where it is; the right
		// code and password hand it to this device, which holds the new key and logs in with it.
		[Fact]
		public void TitleTransfersTheAccountByCodeAndPassword()
		{
			Game.Start();
			var player = Game.Server.State.Players.Single();
			string oldKey = player.Uuid;
			// MyPage's transfer page (the side menu's buttons[10]) shows the code and password in the device's web view.
			myPage();
			Assert.True(tap("menu") && tap("buttons[10]"));
			Assert.True(Host.Player.StepUntil(() => shows("ID: " + player.UserCode) && shows("Password: " + player.Password), 300));
			Assert.True(Host.Player.CloseWebView());
			openTitleMenu();
			transfer(player.UserCode, "wrong password");
			Assert.True(Host.Player.StepUntil(() => shows("The ID or the password is wrong."), 300));
			Assert.Equal(oldKey, player.Uuid);
			Assert.True(Host.Player.Answer(true));
			Assert.True(requestSucceeds());

			Assert.True(tap("menuButton"));
			transfer(player.UserCode, player.Password);
			Assert.True(Host.Player.StepUntil(() => player.Uuid != oldKey && SceneManager.Instance.currentScene == Scene.MyPage, 900));
			Assert.True(requestSucceeds());
		}

		// A new player signs up from the title menu's "new game" and is taken through the tutorial, played as the start
		// plays it for a new data folder (Host.Player.PlayTutorial): the favourite character picked on the download
		// screen, the prologue, the name typed, the type, the map's story 0 and its boss battle after the unit edit, a
		// live, a free draw of the tutorial's gacha, then tutorial/end and MyPage. The device then goes back to its own
		// account, which is not sent through the tutorial again.
		[Fact]
		public void TutorialTakesANewPlayerThroughToMyPage()
		{
			Game.Start();
			var me = Game.Server.State.Players.First(p => p.Id == ApiClient.Instance.UserId);
			var before = Game.Server.State.Players.ToList();
			// The end of the start's own tutorial is reported once, to the next download screen (which would take this
			// player to MyPage at once); it is taken, as the app's restart would drop it.
			_ = TutorialManager.Instance.JustFinished;
			try
			{
				openTitleMenu();
				Assert.True(tap("newButton"));
				Assert.True(Host.Player.StepUntil(() => showsLabel(MessageID.StartNewGame), 300));
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.StepUntil(() => showsLabel(MessageID.LastConfirm), 300));
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.Download, 900));
				var fresh = Game.Server.State.Players.Single(p => !before.Contains(p));
				Assert.True(TutorialManager.Instance.InTutorial);

				Assert.True(Host.Player.PlayTutorial("Taro"));
				Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.LoginBonus || UnityEngine.Object.FindObjectsOfType<MyPageManager>().Any(m => m.DidFinishLoad), 600));
				Assert.Equal(1, Game.Server.Master.CharacterOf(fresh.Cards[3].CardId));
				Assert.Equal("Taro", fresh.Name);
				Assert.Equal(2, fresh.TypeId);
				Assert.Single(fresh.Lives);
				Assert.Equal(4 + 10, fresh.Cards.Count);
				Assert.False(fresh.InTutorial);
				Assert.False(TutorialManager.Instance.InTutorial);
			}
			finally
			{
				// Back to the device's own account from whatever step the test stopped at (a load under way ends first;
				// what is left on screen goes with the title's load): the title's transfer takes the account back, and
				// only then is the new player removed.
				Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == SceneManager.Instance.currentScene, 900);
				openTitleMenu();
				transfer(me.UserCode, me.Password);
				Assert.True(Host.Player.StepUntil(() => ApiClient.Instance.UserId == me.Id && SceneManager.Instance.currentScene == Scene.MyPage, 900));
				foreach (var made in Game.Server.State.Players.Except(before).ToList())
				{
					Game.Server.State.RemovePlayer(made);
				}
				// The unit of the new player's live stays in the app's session (the next live's pick) until a restart.
				global::Player.Instance.DeleteSession(SessionKey.LiveStageUnit);
			}
			Assert.False(TutorialManager.Instance.InTutorial);
		}

		// The first MyPage of a day shows the day's login bonus: the sheet is stamped, its reward is in the present box,
		// the reward popup shows, and tapping on goes to MyPage.
		[Fact]
		public void LoginBonusShowsOnTheFirstMyPageOfADay()
		{
			Game.Start();
			var player = Game.Server.State.Players.Single();
			long day = player.LoginBonusCount, stamped = player.LoginBonusDay;
			var clock = Game.Server.Now;
			Game.Server.Now = () => clock() + 86400;
			try
			{
				Host.Player.LoadScene("MyPage");
				Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.LoginBonus, 900));
				Assert.True(Host.Player.StepUntil(() => shows("Login bonus"), 900));
				Assert.Equal(day + 1, player.LoginBonusCount);
				Assert.Contains(player.Presents, p => p.Message == "Login bonus day " + (day + 1));
				// The reward popup closes, then the screen is tapped on.
				Assert.True(tap("Background"));
				Assert.True(Host.Player.StepUntil(() => !Host.Player.Buttons().Contains("Background"), 300));
				Assert.True(tap("nextButton"));
				Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.MyPage, 900));
			}
			finally
			{
				Game.Server.Now = clock;
				player.LoginBonusDay = stamped;
			}
		}

		[Fact]
		public void DownloadFetchesTheResourceListAndFinishes()
		{
			Game.Load<DownloadManager>(Scene.Download);
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Any(t => t.EndsWith("Download Complete"))));
			Game.ToMyPage();
		}

		static MyPageManager myPage()
		{
			Game.ToMyPage();
			var page = UnityEngine.Object.FindObjectsOfType<MyPageManager>().Last();
			Assert.True(Host.Player.StepUntil(() => page.DidFinishLoad, 600));
			return page;
		}

		// MyPage's buttons lead on: a page button to its scene, the character to a line of its own, the side menu's
		// buttons to a popup that asks the server (dormitories), a popup of the page's own (update information) and a
		// scene (SNS).
		[Fact]
		public void MyPageButtonsLeadToTheirScreensAndPopups()
		{
			myPage();
			Assert.True(tap("present"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.Present));

			// The character on the page is the profile card's; a tap brings one of its tap lines (MessageType.Tap).
			myPage();
			var me = Game.Server.State.Players.Single();
			long character = Game.Server.Master.CharacterOf(me.ProfileCardId);
			var lines = Game.Server.Master.Voices(character).Where(v => v.Type == (long)MyPageChara.MessageType.Tap).Select(v => "message: " + v.Message);
			Assert.True(tap("Character" + character));
			Assert.Contains(Host.Player.Texts(), lines.Contains);

			Assert.True(tap("menu"));
			Assert.True(tap("buttons[3]"));
			// The player's dormitories as the server holds them (dormitory/list makes the first; a player may rename it).
			Assert.True(Host.Player.StepUntil(() => me.Dormitories.Count > 0 && shows(me.Dormitories[0].Name), 300));

			myPage();
			Assert.True(tap("menu"));
			Assert.True(tap("buttons[14]"));
			Assert.True(Host.Player.StepUntil(() => shows("/ " + Game.Server.State.UpdateInfoPages), 300));

			// The coin popup's detail lists when the free coins held run out (coin/free/list): a free coin received, as the
			// client knows the coins from the answers that carry them.
			Game.Receive(9, 0, 1);
			myPage();
			Assert.True(tap("coinButton"));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Buttons().Contains("DetailButton"), 300) && tap("DetailButton"));
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Any(t => t.StartsWith("limitText: ")), 300));
			Assert.Equal(me.FreeCoinLots.Values.Select(n => "coinText: " + n + MessageManager.GetMessage(MessageID.CoinLimitNode)), Host.Player.Texts().Where(t => t.StartsWith("coinText: ")));

			// The information popup lists what came for the player (mypage/information): a friend request, by its sender.
			var sender = Game.Server.State.CreatePlayer(Donuts.Common.Utility.GetUnixTime(), new long[0], id => (0, 0));
			sender.Name = "Sender";
			var request = Game.Server.State.Friends.Request(sender.Id, me.Id);
			try
			{
				myPage();
				Assert.True(tap("info"));
				Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Contains("Text: " + MessageManager.GetMessage(MessageID.NewInformation02, "Sender")), 300));
			}
			finally
			{
				Game.Server.State.Friends.Requests.Remove(request);
				Game.Server.State.RemovePlayer(sender);
			}

			myPage();
			Assert.True(tap("menu"));
			Assert.True(tap("buttons[15]"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.currentScene == Scene.SNS, 600));
			Game.ToMyPage();
		}

		// The SNS screen shows the signed-in user's links; linking Facebook asks first: No leaves it, Yes goes to the
		// sign-in, which answers cancelled (nothing linked) unless the player signs in, when the link is made and shown.
		[Fact]
		public void SnsLinkAsksFirstAndShowsWhatTheSignInAnswers()
		{
			var sns = Game.Load<SNSSyncManager>(Scene.SNS);
			Assert.True(Host.Player.StepUntil(() => sns.DidFinishLoad, 600));
			Assert.Contains("facebookText: ยังไม่ได้เชื่อมต่อไอดี", Host.Player.Texts());
			var user = Firebase.Auth.FirebaseAuth.DefaultInstance.CurrentUser;
			try
			{
				Assert.True(tap("FacebookBtn"));
				Assert.True(Host.Player.StepUntil(() => showsLabel(MessageID.ButtonLabelNo), 300));
				Assert.True(Host.Player.Answer(false));
				Assert.True(Host.Player.StepUntil(() => !showsLabel(MessageID.ButtonLabelNo), 300));

				Assert.True(tap("FacebookBtn"));
				Assert.True(Host.Player.StepUntil(() => showsLabel(MessageID.ButtonLabelYes), 300));
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.StepUntil(() => !showsLabel(MessageID.ButtonLabelYes), 300));
				Assert.Contains("facebookText: ยังไม่ได้เชื่อมต่อไอดี", Host.Player.Texts());
				Assert.DoesNotContain(user.ProviderData, p => p.ProviderId == "facebook.com");

				Facebook.Unity.FB.TestAccessToken = new Facebook.Unity.AccessToken("fb-token", "fb-user", DateTime.Now.AddDays(1), new[] { "public_profile" });
				Assert.True(tap("FacebookBtn"));
				Assert.True(Host.Player.StepUntil(() => showsLabel(MessageID.ButtonLabelYes), 300));
				Assert.True(Host.Player.Answer(true));
				Assert.True(Host.Player.StepUntil(() => shows("ซิงค์ข้อมูลเรียบร้อย"), 600));
				Assert.Contains(user.ProviderData, p => p.ProviderId == "facebook.com");
				Assert.DoesNotContain("facebookText: ยังไม่ได้เชื่อมต่อไอดี", Host.Player.Texts());
			}
			finally
			{
				Facebook.Unity.FB.TestAccessToken = null;
				Game.ToMyPage();
			}
		}
	}
}
