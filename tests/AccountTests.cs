using System.Linq;
using Donuts.Network;
using NetworkModel;
using Xunit;

namespace Tests
{
	// Title (login with the stored user, account transfer), Download, LoginBonus, MyPage, Tutorial, SNS.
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

		[Fact]
		public void TitleLogsInWithTheStoredUser()
		{
			Game.Start();
			long user = ApiClient.Instance.UserId;
			Game.Load<TitleManager>(Scene.Title);
			Host.Player.Send("OnFadeComplete");
			Assert.True(Host.Player.Tap("startButton"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.MyPage));
			Assert.Single(Game.Server.State.Players);
			Assert.Equal(user, ApiClient.Instance.UserId);
		}

		// The transfer popup's decide button hands the typed code and password to ConnectInherit; the device then
		// holds the new key that the server issued, and the old one no longer works.
		[Fact]
		public void TitleTransfersTheAccountByCodeAndPassword()
		{
			Game.Start();
			var player = Game.Server.State.Players.Single();
			string oldKey = player.Uuid;
			var title = Game.Load<TitleManager>(Scene.Title);
			title.ConnectInherit(player.UserCode, "wrong password");
			Host.Player.Step(60);
			Assert.Equal(oldKey, player.Uuid);
			Assert.True(requestSucceeds());

			title.ConnectInherit(player.UserCode, player.Password);
			Assert.True(Host.Player.StepUntil(() => player.Uuid != oldKey));
			// The device saves the new key and logs in with it.
			Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.MyPage, 300);
			Host.Player.Step(60);
			Assert.True(requestSucceeds());
		}

		[Fact]
		public void LoginBonusStampsTheDayAndSendsItsReward()
		{
			Game.Start();
			var player = Game.Server.State.Players.Single();
			Assert.Equal(1, player.LoginBonusCount);
			Assert.Contains(player.Presents, p => p.Message == "Login bonus day 1" && p.Num == 1000);
		}

		[Fact]
		public void DownloadFetchesTheResourceListAndFinishes()
		{
			Game.Load<DownloadManager>(Scene.Download);
			Assert.True(Host.Player.StepUntil(() => Host.Player.Texts().Any(t => t.EndsWith("Download Complete"))));
		}

		// MyPage's own buttons lead on to their scenes (its menu's buttons are scene content that is not written).
		[Fact]
		public void MyPageButtonLoadsItsScene()
		{
			Game.ToMyPage();
			Assert.True(Host.Player.Tap("present"));
			Assert.True(Host.Player.StepUntil(() => SceneManager.Instance.LoadingScene == Scene.Present));
		}

		// The tutorial asks for its type images first; the screen then stops where it fills the type slots, a serialized
		// array that is scene content.
		[Fact]
		public void TutorialLoadsTheTypeImages()
		{
			Game.Start();
			var asked = new System.Collections.Concurrent.ConcurrentQueue<string>();
			Game.Server.Log = asked.Enqueue;
			try
			{
				SceneManager.Instance.LoadScene(Scene.Tutorial);
				Assert.True(Host.Player.StepUntil(() => asked.Any(line => line.Contains("tuto_chara_vocal_02.png")), 300));
			}
			finally
			{
				Game.Server.Log = null;
				Game.ToMyPage();
			}
		}

		[Fact]
		public void SnsShowsTheLinksOfTheSignedInUser()
		{
			Game.Load<SNSSyncManager>(Scene.SNS);
			Assert.Contains("facebookText: ยังไม่ได้เชื่อมต่อไอดี", Host.Player.Texts());
		}
	}
}
