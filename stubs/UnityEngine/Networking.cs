// Stand-in for UnityEngine.Networking and UnityEngine.WWW, not Unity itself: a request makes a real
// HTTP GET with a short time-out; a failed request leaves the text empty and WWW.error set.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = string.Empty;
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation { }

    public sealed class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";

        public UnityWebRequest(string url) { this.url = url; }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            Http.Get(url, (text, error) =>
            {
                if (downloadHandler != null) downloadHandler.text = text;
                operation.isDone = true;
            });
            return operation;
        }

        /// <summary>Nothing native to release here; the HTTP client is shared.</summary>
        public void Dispose() { }
    }

    internal static class Http
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

        internal static void Get(string url, Action<string, string> done)
        {
            Task.Run(async () =>
            {
                string text = string.Empty, error = null;
                try
                {
                    text = await client.GetStringAsync(url).ConfigureAwait(false);
                }
                catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException)
                {
                    error = e.Message;
                }
                done(text, error);
            });
        }
    }
}

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        volatile bool _isDone;

        public WWW(string url)
        {
            Networking.Http.Get(url, (result, failure) =>
            {
                error = failure;
                _isDone = true;
            });
        }

        public bool isDone => _isDone;
        /// <summary>Null when the download succeeded.</summary>
        public string error { get; private set; }
        public Texture2D texture => new Texture2D(2, 2);
        public override bool keepWaiting => !_isDone;

        /// <summary>Nothing native to release here; the HTTP client is shared.</summary>
        public void Dispose() { }
    }
}
