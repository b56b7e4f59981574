using System;
using System.IO;
using System.Linq;
using System.Threading;
using Donuts.Network;
using NetworkModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// The game as the start runs it: the game-server stand-in in this process and the host's player, booted once for
	// all tests to MyPage, each test then loads its scene through the game's own SceneManager.
	public static class Game
	{
		static GameServer.Server server;

		public static GameServer.Server Server
		{
			get
			{
				Start();
				return server;
			}
		}

		public static void Start()
		{
			if (server != null)
			{
				return;
			}
			// The tests step the game's frames on their own thread, a pool thread that each holds (as the test runner holds
			// another): the pool may start threads at once for the stand-ins' requests and the server stand-in's answers,
			// which else wait half a second a thread on one core while frames go by.
			int workers, ports;
			ThreadPool.GetMinThreads(out workers, out ports);
			ThreadPool.SetMinThreads(Math.Max(workers, 16), ports);
			server = GameServer.Server.Start();
			var data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Host.Player.Start(server.Url, data);
			StartedOnMyPage = Host.Player.PlayToMyPage() && UnityEngine.Object.FindObjectsOfType<MyPageManager>().Any(m => m.DidFinishLoad)
				&& UnityEngine.Object.FindObjectOfType<SimplePopup>() == null;
		}

		// Whether the start ended on MyPage with its load finished and no error popup.
		public static bool StartedOnMyPage { get; private set; }

		// Goes back to MyPage (as its button on each screen does) and steps until its load has finished (its buttons
		// bound).
		public static void ToMyPage()
		{
			Load<MyPageManager>(Scene.MyPage);
		}

		// Loads a scene as the button that leads to it does and steps until its manager has loaded (or frames run out).
		// A scene whose load stopped stays behind, so the manager is the newest one.
		public static T Load<T>(Scene scene, ISceneLoadParameter parameter = null) where T : SceneBase
		{
			Start();
			var before = UnityEngine.Object.FindObjectsOfType<T>();
			SceneManager.Instance.LoadScene(scene, parameter);
			T manager = null;
			Host.Player.StepUntil(() => (manager = UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault(m => !before.Contains(m))) != null && manager.DidFinishLoad, 600);
			return manager;
		}

		// What the present box gives (a card, an item), as a present's receipt gives it (present/result).
		public static ResPresentResult Receive(int type, long id, long num)
		{
			long presentId = Server.State.AddPresent(Server.State.Find(ApiClient.Instance.UserId), type, id, num, "test").Id;
			ResPresentResult res = null;
			var request = ApiClient.Instance.MakeRequest<ResPresentResult>(new ListParam<long>("userPresentId", new[] { presentId }),
				new StringParam<long>("latestUserPresentId", 0), new StringParam<long>("latestInterimUserPresentId", 0), new StringParam<long>("sceneType", 0));
			request.OnSuccess += r => res = r;
			SceneManager.Instance.StartCoroutine(request.Connect());
			Assert.True(Host.Player.StepUntil(() => res != null, 600));
			Copier.CopyProperty(res.userStatus, global::Player.Instance.UserStatus);
			return res;
		}
	}
}
