using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		// Boot readies every manager and loads Title, whose Start runs against the server stand-in; tapping start
		// signs up.
		[Fact]
		public void BootReadiesTheManagersAndTitleSignsUp()
		{
			Game.Start();
			Assert.True(ConnectingManager.Instance.IsReady);
			Assert.True(MessageManager.IsReady);
			Assert.True(SoundManager.Instance.IsReady);
			var player = Assert.Single(Game.Server.State.Players);
			Assert.True(player.SetupComplete);
			Assert.Equal(player.Id, Donuts.Network.ApiClient.Instance.UserId);
			// MyPage's load finished on its blank scene content, with no error popup.
			Assert.True(Game.StartedOnMyPage);
		}
	}
}
