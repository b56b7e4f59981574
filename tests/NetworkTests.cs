using System.Linq;
using Donuts.Network;
using NetworkModel;
using Xunit;

namespace Tests
{
	// The game's network layer against the server stand-in: a request goes out signed, its answer comes back as the
	// Res* model, and an error answer takes the error path that callers rely on.
	public class NetworkTests
	{
		static (T res, Error error) send<T>() where T : BaseResponse
		{
			T res = null;
			Error error = null;
			var request = ApiClient.Instance.MakeRequest<T>();
			request.OnSuccess += r => res = r;
			request.OnError += e => error = e;
			ConnectingManager.Instance.StartCoroutine(request.Connect());
			Host.Player.StepUntil(() => res != null || error != null, 300);
			return (res, error);
		}

		[Fact]
		public void AnswerIsParsedIntoItsModel()
		{
			var player = Game.Server.State.Players.Single();
			var (res, error) = send<ResPresentBox>();
			Assert.Null(error);
			Assert.Equal(player.Presents.Count(p => p.ReceiveDeadline == 0), res.userPresentList.Length);
			Assert.Equal(player.FriendPoint, res.userStatus.friendPoint);
		}

		[Fact]
		public void ErrorAnswerReachesOnError()
		{
			Game.Start();
			ApiClient.Instance.SetUUID("not-the-players-key");
			try
			{
				var (res, error) = send<ResPresentBox>();
				Assert.Null(res);
				Assert.Equal(401, error.errorCode);
			}
			finally
			{
				ApiClient.Instance.SetUUID(Game.Server.State.Players.Single().Uuid);
			}
		}
	}
}
