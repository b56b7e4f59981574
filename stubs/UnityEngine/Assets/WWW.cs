// Stand-in for Unity's UnityEngine.WWW (engine not available here): real requests through HttpClient for http(s),
// file reads for file:// URLs and plain paths. The request runs on a background task; `yield return www` waits
// until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        volatile float progressValue;
        readonly int madeInFrame = Time.frameCount;
        byte[] data = new byte[0];
        string errorText;
        Dictionary<string, string> headers = new Dictionary<string, string>();
        Texture2D tex;

        public string url { get; }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        // With postData the request is a POST (form-urlencoded unless the headers say otherwise), else a GET.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Run(postData, headers));
        }

        // `yield return www` takes the answer up from the frame after the one that made the request on (as the engine's
        // loop hands it over), never at once in the call that sent it, however soon the server answers.
        public override bool keepWaiting => !done || Time.frameCount == madeInFrame;

        public bool isDone => done;
        public float progress => done ? 1f : progressValue;

        public string error { get { Wait(); return errorText; } }
        public byte[] bytes { get { Wait(); return data; } }
        public int size => bytes.Length;
        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        // Upper-case names, plus "STATUS" holding the status line (e.g. "HTTP/1.1 200 OK"), as Unity's.
        public Dictionary<string, string> responseHeaders { get { Wait(); return headers; } }

        // A texture made from the downloaded PNG/JPEG (a 2x2 texture if the data is no image).
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        // The same texture object on every read, as Unity's non-readable texture.
        public Texture2D textureNonReadable => tex ?? (tex = texture);

        // Unity answers these only once the request is done; the stand-in waits for it instead of throwing.
        void Wait() { while (!done) Thread.Sleep(1); }

        async Task Run(byte[] postData, Dictionary<string, string> requestHeaders)
        {
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    await RunHttp(postData, requestHeaders);
                else
                    RunFile();
            }
            catch (Exception e)
            {
                errorText = e is OperationCanceledException ? "Request aborted" : e.Message;
                data = new byte[0];
            }
            finally
            {
                done = true;
            }
        }

        async Task RunHttp(byte[] postData, Dictionary<string, string> requestHeaders)
        {
            using var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
            string contentType = "application/x-www-form-urlencoded";
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (requestHeaders != null)
                foreach (var kv in requestHeaders)
                {
                    if (kv.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = kv.Value;
                    else request.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                }
            if (request.Content != null) request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);

            using var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token);
            var h = new Dictionary<string, string>();
            h["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
            foreach (var kv in response.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
            foreach (var kv in response.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
            headers = h;

            long? total = response.Content.Headers.ContentLength;
            using var body = await response.Content.ReadAsStreamAsync(cancel.Token);
            using var ms = new MemoryStream();
            var buffer = new byte[81920];
            int n;
            while ((n = await body.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
            {
                ms.Write(buffer, 0, n);
                if (total > 0) progressValue = Math.Min(0.99f, (float)ms.Length / total.Value);
            }
            data = ms.ToArray();
            if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
        }

        void RunFile()
        {
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
            if (!File.Exists(path))
            {
                errorText = "Couldn't open file " + path;
                return;
            }
            data = File.ReadAllBytes(path);
        }

        public void Dispose()
        {
            if (!done) cancel.Cancel();
        }
    }
}
