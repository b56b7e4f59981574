// Stand-in for the game's API and resource server (server not available here): HttpListener on 127.0.0.1. POST (or
// GET) /{ApiName} answers JSON built by Handlers, else the default fill of the path's Res* model, else a 404 error
// body; GET /webview/{path} answers the web view's pages (HTML) that Handlers.Pages holds; GET /resource/{path}
// serves the resource folder and the master database (mst.7th).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public class Server : IDisposable
	{
		// The path prefix resources are served under (ResUpdateResource lists files as this + name).
		public const string ResourcePrefix = "resource/";

		// The resource folder's voice packs, fetched one by one as the player asks (setup/voice/result), not with the
		// resource revision.
		public const string VoiceFolder = "voice/";

		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly HttpListener listener;
		readonly Handlers handlers;
		readonly Task loop;
		int stopped;

		Server(HttpListener listener, int port, GameState state, MasterStore master, string resourceFolder)
		{
			this.listener = listener;
			Port = port;
			Url = "http://127.0.0.1:" + port;
			State = state;
			Master = master;
			ResourceFolder = resourceFolder;
			handlers = new Handlers(this);
			loop = Task.Run(acceptLoop);
		}

		// The base URL the game's ApiClient takes (GAME_API_URL), without a trailing slash.
		public string Url { get; private set; }

		public int Port { get; private set; }

		public GameState State { get; private set; }

		// The master database served as resource/mst.7th and read for answers; null when there is none.
		public MasterStore Master { get; set; }

		// Files served under resource/ (env GAME_SERVER_RESOURCES, else the resources folder beside the program).
		public string ResourceFolder { get; set; }

		// The background MyPage shows (ResMyPage.background).
		public string BackgroundFile { get; set; } = "bg_01.jpg";

		// The event MyPage announces (ResMyPage.eventInfo.type, its event button's scene): 1 the live rival event
		// (PvpTop), 4 the team battle (PerforMatchEntry), 6 the next-number live (NextNumberLiveTop), 7 the team event
		// (JackTop), 0 none (env GAME_SERVER_EVENT, else 7).
		public int EventType { get; set; } = 7;

		// Unix time the answers use; tests may set another clock.
		public Func<long> Now { get; set; } = () => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

		// One line a request when set.
		public Action<string> Log { get; set; }

		// Starts on 127.0.0.1:port (0: a free port). The master file is GAME_MASTER_DB when that names a file, else one
		// built from the game's schema (Master/schema.sql beside the program, copied from src/Master) and the seed CSV
		// files in GAME_MASTER_SEED, else in Master/seed or Master/ beside the program.
		public static Server Start(int port = 0)
		{
			string resources = Environment.GetEnvironmentVariable("GAME_SERVER_RESOURCES");
			if (string.IsNullOrEmpty(resources)) {
				resources = Path.Combine(AppContext.BaseDirectory, "resources");
			}
			MasterStore master = MasterStore.Open(Environment.GetEnvironmentVariable("GAME_MASTER_DB"));
			if (master == null) {
				string dir = Path.Combine(AppContext.BaseDirectory, "Master");
				string seed = Environment.GetEnvironmentVariable("GAME_MASTER_SEED");
				if (string.IsNullOrEmpty(seed)) {
					seed = Directory.Exists(Path.Combine(dir, "seed")) ? Path.Combine(dir, "seed") : dir;
				}
				master = MasterStore.Build(Path.Combine(dir, "schema.sql"), seed);
			}
			for (int attempt = 0; ; attempt++) {
				int p = port != 0 ? port : freePort();
				var listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
				try {
					listener.Start();
				} catch (HttpListenerException) {
					listener.Close();
					if (port != 0 || attempt >= 10) {
						if (master != null) {
							master.Dispose();
						}
						throw;
					}
					continue;
				}
				var server = new Server(listener, p, new GameState(), master, resources);
				int eventType;
				if (int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_EVENT"), NumberStyles.Integer, CultureInfo.InvariantCulture, out eventType)) {
					server.EventType = eventType;
				}
				return server;
			}
		}

		public void Stop()
		{
			if (Interlocked.Exchange(ref stopped, 1) != 0) {
				return;
			}
			try {
				listener.Stop();
			} finally {
				listener.Close();
			}
			try {
				loop.Wait(2000);
			} catch (AggregateException) {
			}
			if (Master != null) {
				Master.Dispose();
			}
		}

		public void Dispose()
		{
			Stop();
		}

		// Relative paths of the files served under resource/ that the resource revision brings: the resource folder's
		// files (not dot files, not the voice packs) and the master database.
		public List<string> ResourceFiles()
		{
			var files = new List<string>();
			if (!string.IsNullOrEmpty(ResourceFolder) && Directory.Exists(ResourceFolder)) {
				foreach (string f in Directory.GetFiles(ResourceFolder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)) {
					string rel = Path.GetRelativePath(ResourceFolder, f).Replace('\\', '/');
					if (!rel.Split('/').Any(part => part.StartsWith(".", StringComparison.Ordinal)) && rel != MasterStore.FileName && !rel.StartsWith(VoiceFolder, StringComparison.Ordinal)) {
						files.Add(rel);
					}
				}
			}
			if (Master != null) {
				files.Add(MasterStore.FileName);
			}
			return files;
		}

		// The answer to one API call, as the body text and HTTP status it goes out with.
		public (int Status, string Body) Answer(string apiName, string form)
		{
			var request = new ApiRequest(apiName, form);
			JsonObject json;
			int status = 200;
			try {
				Func<ApiRequest, JsonObject> handler;
				if (State.Maintenance && apiName != "inspection") {
					throw new ApiError(ApiError.Maintenance, "The server is under maintenance.");
				}
				if (handlers.Table.TryGetValue(apiName, out handler)) {
					lock (State) {
						json = handler(request);
					}
				} else {
					Type model = ModelCatalog.Find(apiName);
					if (model == null) {
						throw new ApiError(ApiError.NotFound, "Unknown API path: " + apiName);
					}
					json = ModelCatalog.Fill(model);
				}
			} catch (ApiError e) {
				status = e.Code == ApiError.NotFound ? 404 : 200;
				json = new JsonObject { ["errorCode"] = e.Code, ["errorMessage"] = e.Message };
			} catch (Exception e) {
				status = 500;
				json = new JsonObject { ["errorCode"] = ApiError.ServerError, ["errorMessage"] = e.GetType().Name + ": " + e.Message };
				Console.Error.WriteLine("api " + apiName + ": " + e);
			}
			return (status, json.ToJsonString(jsonOptions));
		}

		// A web page of the game's web view (Handlers.Pages), as the status and HTML it goes out with; a request that the
		// server refuses (a bad signature, say) gets a page that says why.
		public (int Status, string Body) Page(string path, string query)
		{
			try {
				lock (State) {
					return (200, handlers.Pages[path](new ApiRequest(path, query)));
				}
			} catch (ApiError e) {
				return (e.Code == ApiError.Unauthorized ? 403 : 400, "<html><body>\n<p>" + WebUtility.HtmlEncode(e.Message) + "</p>\n</body></html>\n");
			}
		}

		async Task acceptLoop()
		{
			while (listener.IsListening) {
				HttpListenerContext context;
				try {
					context = await listener.GetContextAsync().ConfigureAwait(false);
				} catch (Exception) {
					// Stop() ends the wait.
					return;
				}
				_ = Task.Run(() => serve(context));
			}
		}

		void serve(HttpListenerContext context)
		{
			HttpListenerRequest req = context.Request;
			HttpListenerResponse res = context.Response;
			try {
				string path = Uri.UnescapeDataString(req.Url.AbsolutePath).TrimStart('/');
				int status;
				byte[] body;
				string type;
				if (path.StartsWith(ResourcePrefix, StringComparison.Ordinal) && (req.HttpMethod == "GET" || req.HttpMethod == "HEAD")) {
					body = resource(path.Substring(ResourcePrefix.Length));
					status = body == null ? 404 : 200;
					type = "application/octet-stream";
					if (body == null) {
						body = Encoding.UTF8.GetBytes("not found: " + path);
						type = "text/plain; charset=utf-8";
					}
				} else if (handlers.Pages.ContainsKey(path.TrimEnd('/'))) {
					var page = Page(path.TrimEnd('/'), req.Url.Query);
					status = page.Status;
					body = Encoding.UTF8.GetBytes(page.Body);
					type = "text/html; charset=utf-8";
				} else {
					string form = req.Url.Query.TrimStart('?');
					if (req.HasEntityBody) {
						using (var reader = new StreamReader(req.InputStream, req.ContentEncoding ?? Encoding.UTF8)) {
							string posted = reader.ReadToEnd();
							form = form.Length == 0 ? posted : posted.Length == 0 ? form : form + "&" + posted;
						}
					}
					var answer = Answer(path.TrimEnd('/'), form);
					status = answer.Status;
					body = Encoding.UTF8.GetBytes(answer.Body);
					type = "application/json; charset=utf-8";
				}
				Action<string> log = Log;
				if (log != null) {
					log(req.HttpMethod + " /" + path + " -> " + status + " (" + body.Length + " bytes)");
				}
				res.StatusCode = status;
				res.ContentType = type;
				res.ContentLength64 = body.Length;
				if (req.HttpMethod != "HEAD") {
					res.OutputStream.Write(body, 0, body.Length);
				}
			} catch (Exception e) {
				Console.Error.WriteLine("serve: " + e.Message);
			} finally {
				try {
					res.Close();
				} catch (Exception) {
				}
			}
		}

		// A served file's bytes, or null. Dot files and paths that leave the resource folder are not served.
		byte[] resource(string rel)
		{
			if (rel == MasterStore.FileName && Master != null) {
				return Master.Bytes;
			}
			if (string.IsNullOrEmpty(ResourceFolder) || rel.Length == 0 || rel.Split('/').Any(part => part.StartsWith(".", StringComparison.Ordinal))) {
				return null;
			}
			string root = Path.GetFullPath(ResourceFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string full = Path.GetFullPath(Path.Combine(root, rel));
			if (!full.StartsWith(root, StringComparison.Ordinal) || !File.Exists(full)) {
				return null;
			}
			return File.ReadAllBytes(full);
		}

		static int freePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}
	}
}
