using System;
using System.IO;
using System.Linq;

namespace Host
{
	// The start: runs the game-server stand-in on this machine (or takes the server that GAME_API_URL names), points the
	// game at it, boots the game to Title, logs in (a new player plays the tutorial first) and goes on to MyPage as a
	// player would, then takes typed commands (one a line) so that each screen can be reached and used:
	//   load SCENE [PARAMETER VALUES...]
	//                  loads a scene as the button that leads to it does (a Scene value, e.g. Sell), with the load
	//                  parameter that button makes, if any (its class and constructor values)
	//   tap NAME       taps the active button on the object of that name (or the first one inside it; "A/B": a B below an object named A;
	//                  "NAME#N": the Nth of them), else the one labelled so; an object that takes no tap is tapped
	//                  as the screen
	//   tap            taps the screen away from any button (a skip, "tap to go on")
	//   step [N]       steps N frames (default 30)
	//   texts          prints the texts on screen, then the lines of the page that the web view shows
	//   buttons        prints the names of the objects that take a tap
	//   send [OBJECT] METHOD
	//                  calls a method of the scene's manager (or of a part on the object of that name) as an event
	//                  wired to it in the scene, a clip's event say, would; METHOD(VALUE,...) passes values
	//   type NAME TEXT types the text into the input field on the object of that name and ends the edit
	//   web close      presses the close button of the web view that the device shows (news, help)
	//   press NAME, release NAME
	//                  puts a finger down on the object of that name (a held button), lifts it
	//   drag NAME DX DY
	//                  drags a finger across the object of that name by DX, DY in a frame and lifts it (a flick)
	//   objects [PREFIX]
	//                  prints the active objects whose names start so, as "parent/name" (what images show)
	//   touch left|right [SECONDS]
	//                  touches the left or right half of the screen (a live's lane) when the music's play time
	//                  reaches SECONDS (now if none)
	//   scene          prints the current scene
	//   quit
	public static class Program
	{
		public static int Main(string[] args)
		{
			var dataRoot = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine("host", "data"));
			// The server that GAME_API_URL names (one that several devices play against), else a stand-in of its own.
			var apiUrl = Environment.GetEnvironmentVariable("GAME_API_URL");
			using (var server = string.IsNullOrEmpty(apiUrl) ? GameServer.Server.Start() : null)
			{
				standIn = server;
				apiUrl = server?.Url ?? apiUrl;
				Console.WriteLine((server != null ? "game server stand-in at " : "game server at ") + apiUrl + ", game data in " + dataRoot);
				Player.Start(apiUrl, dataRoot);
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

		// The host's own server stand-in (null: the one GAME_API_URL names).
		static GameServer.Server standIn;

		static void run(string[] words)
		{
			switch (words[0])
			{
				case "load": Player.LoadScene(words[1], words.Length > 2 ? words[2] : null, words.Skip(3).ToArray()); Player.Step(30); break;
				case "tap" when words.Length < 2: Player.TapScreen(); Console.WriteLine("tapped the screen"); Player.Step(30); break;
				case "tap": var name = string.Join(" ", words.Skip(1)); Console.WriteLine(Player.Tap(name) ? "tapped " + name : "no button " + name); Player.Step(30); break;
				case "press": case "release": Console.WriteLine(Player.Press(words[1], words[0] == "press") ? (words[0] == "press" ? "pressed " : "released ") + words[1] : "nothing to " + words[0] + " on " + words[1]); break;
				case "drag": Console.WriteLine(Player.Drag(words[1], float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(words[3], System.Globalization.CultureInfo.InvariantCulture)) ? "dragged " + words[1] : "nothing to drag on " + words[1]); break;
				case "step": Player.Step(words.Length > 1 ? int.Parse(words[1]) : 30); break;
				case "texts": Player.Texts().ForEach(Console.WriteLine); break;
				case "buttons": Console.WriteLine(string.Join(" ", Player.Buttons())); break;
				case "send": Console.WriteLine((words.Length > 2 ? Player.Send(words[1], words[2]) : Player.Send(words[1])) ? "sent " + words[words.Length - 1] : "no method " + words[words.Length - 1]); Player.Step(30); break;
				case "type": Console.WriteLine(Player.TypeText(words[1], string.Join(" ", words.Skip(2))) ? "typed into " + words[1] : "no input field " + words[1]); Player.Step(30); break;
				case "touch":
					float seen = Player.Touch(words[1] == "left", words.Length > 2 ? float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture) : (float?)null);
					Console.WriteLine(float.IsNaN(seen) ? "the music did not reach " + words[2] + " s" : "touched " + words[1] + " at " + seen.ToString("0.000") + " s");
					break;
				case "web": Console.WriteLine(Player.CloseWebView() ? "closed the web view" : "no web view"); Player.Step(30); break;
				case "objects": Player.Objects(words.Length > 1 ? words[1] : string.Empty).ForEach(Console.WriteLine); break;
				case "scene": Console.WriteLine("scene: " + Player.CurrentScene); break;
				// Time going by on the server (the host's own stand-in): its clock moves on by the seconds given.
				case "wait" when standIn != null:
					var clock = standIn.Now;
					long seconds = long.Parse(words[1]);
					standIn.Now = () => clock() + seconds;
					Console.WriteLine("the server's clock moved on " + seconds + " s");
					break;
				case "quit": break;
				default: Console.WriteLine("commands: load SCENE [PARAMETER VALUES...], tap [NAME], send [OBJECT] METHOD, type NAME TEXT, press NAME, release NAME, drag NAME DX DY, objects [PREFIX], touch left|right [SECONDS], web close, wait SECONDS, step [N], texts, buttons, scene, quit"); break;
			}
		}
	}
}
