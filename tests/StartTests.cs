using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		// Boot readies every manager and loads Title, whose Start runs against the server stand-in; tapping start
		// signs up and sends the game on to MyPage.
		[Fact]
		public void BootReadiesTheManagersAndTitleSignsUp()
		{
			Game.Start();
			Assert.True(ConnectingManager.Instance.IsReady);
			Assert.True(MessageManager.IsReady);
			Assert.True(SoundManager.Instance.IsReady);
			Assert.Equal(Scene.MyPage, SceneManager.Instance.LoadingScene);
			Assert.NotEqual(0, Donuts.Network.ApiClient.Instance.UserId);
			Assert.Single(Game.Server.State.Players);
		}
	}
}
