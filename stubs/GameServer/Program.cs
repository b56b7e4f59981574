// Stand-in for the game server's process (server not available here): starts Server on --port N, else
// GAME_SERVER_PORT, else 8400; prints its URL and runs until Ctrl+C, SIGTERM, or stdin closes (a stdin of /dev/null is
// not watched, so the server may run in the background).
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8400;
			string env = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			if (!string.IsNullOrEmpty(env) && !int.TryParse(env, NumberStyles.Integer, CultureInfo.InvariantCulture, out port)) {
				Console.Error.WriteLine("GAME_SERVER_PORT is not a number: " + env);
				return 2;
			}
			for (int i = 0; i < args.Length; i++) {
				if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], NumberStyles.Integer, CultureInfo.InvariantCulture, out port)) {
					i++;
				} else {
					Console.Error.WriteLine("usage: GameServer [--port N]   (N = 0 picks a free port)");
					return 2;
				}
			}

			using (Server server = Server.Start(port))
			using (var done = new ManualResetEventSlim()) {
				server.Log = line => Console.WriteLine(line);
				Console.WriteLine(server.Url);
				Console.WriteLine("master database: " + (server.Master != null ? server.Master.CardCount() + " card rows" : "none") + "; resources: " + server.ResourceFolder);
				Console.Out.Flush();

				Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
				using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); })) {
					if (!stdinIsNull()) {
						var watcher = new Thread(() => {
							try {
								while (Console.In.ReadLine() != null) {
								}
							} catch (IOException) {
							}
							done.Set();
						});
						watcher.IsBackground = true;
						watcher.Start();
					}
					done.Wait();
				}
				Console.WriteLine("stopped");
			}
			return 0;
		}

		static bool stdinIsNull()
		{
			try {
				FileSystemInfo target = File.ResolveLinkTarget("/proc/self/fd/0", true);
				return target != null && target.FullName == "/dev/null";
			} catch (Exception) {
				return false;
			}
		}
	}
}
