using System;
using System.IO;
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
			server = GameServer.Server.Start();
			var data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Host.Player.Start(server.Url, data);
			Host.Player.PlayToMyPage();
		}

		// Loads a scene as the button that leads to it does and steps until its manager has loaded (or frames run out).
		public static T Load<T>(Scene scene, ISceneLoadParameter parameter = null) where T : SceneBase
		{
			Start();
			SceneManager.Instance.LoadScene(scene, parameter);
			Host.Player.StepUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null && UnityEngine.Object.FindObjectOfType<T>().DidFinishLoad, 600);
			return UnityEngine.Object.FindObjectOfType<T>();
		}
	}
}
