using System;
using System.IO;
using System.Linq;

namespace Host
{
	// The start: runs the game-server stand-in on this machine, points the game at it, boots the game to Title, logs
	// in and goes on to MyPage as a player would, then takes typed commands (one a line) so that each screen can be reached and used:
	//   load SCENE [PARAMETER VALUES...]
	//                  loads a scene as the button that leads to it does (a Scene value, e.g. Sell), with the load
	//                  parameter that button makes, if any (its class and constructor values)
	//   tap NAME       taps the active button on the object of that name ("A/B/NAME": below objects A and B, where
	//                  several share the name); on an object that takes no click, taps the screen there
	//   step [N]       steps N frames (default 30)
	//   texts          prints the texts on screen
	//   buttons        prints the names of the objects that take a tap
	//   send [OBJECT] METHOD
	//                  calls a method of the scene's manager (or of a part on the object of that name) as an event
	//                  wired to it in the scene, a clip's event say, would
	//   type NAME TEXT types the text into the input field on the object of that name and ends the edit
	//   scene          prints the current scene
	//   quit
	public static class Program
	{
		public static int Main(string[] args)
		{
			var dataRoot = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine("host", "data"));
			using (var server = GameServer.Server.Start())
			{
				Console.WriteLine("game server stand-in at " + server.Url + ", game data in " + dataRoot);
				Player.Start(server.Url, dataRoot);
				Player.PlayToMyPage();
				Console.WriteLine("scene: " + Player.CurrentScene + " (loading " + SceneManager.Instance.LoadingScene + ")");
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (words.Length == 0)
					{
						continue;
					}
					try
					{
						run(words);
					}
					catch (Exception e)
					{
						Console.WriteLine(words[0] + ": " + e.Message);
					}
					if (words[0] == "quit")
					{
						return 0;
					}
				}
			}
			return 0;
		}

		static void run(string[] words)
		{
			switch (words[0])
			{
				case "load": Player.LoadScene(words[1], words.Length > 2 ? words[2] : null, words.Skip(3).ToArray()); Player.Step(30); break;
				case "tap": Console.WriteLine(Player.Tap(words[1]) ? "tapped " + words[1] : "no button " + words[1]); Player.Step(30); break;
				case "step": Player.Step(words.Length > 1 ? int.Parse(words[1]) : 30); break;
				case "texts": Player.Texts().ForEach(Console.WriteLine); break;
				case "buttons": Console.WriteLine(string.Join(" ", Player.Buttons())); break;
				case "send": Console.WriteLine((words.Length > 2 ? Player.Send(words[1], words[2]) : Player.Send(words[1])) ? "sent " + words[words.Length - 1] : "no method " + words[words.Length - 1]); Player.Step(30); break;
				case "type": Console.WriteLine(Player.TypeText(words[1], string.Join(" ", words.Skip(2))) ? "typed into " + words[1] : "no input field " + words[1]); Player.Step(30); break;
				case "scene": Console.WriteLine("scene: " + Player.CurrentScene); break;
				case "quit": break;
				default: Console.WriteLine("commands: load SCENE [PARAMETER VALUES...], tap NAME, send [OBJECT] METHOD, type NAME TEXT, step [N], texts, buttons, scene, quit"); break;
			}
		}
	}
}
