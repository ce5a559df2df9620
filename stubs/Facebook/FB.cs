// Stand-in for the Facebook SDK for Unity, a sign-in service: a plain stand-in, not the SDK. It holds
// one account that the host sets (a name and an id). Logging in with an account set logs in and makes
// a token from the id; with none the login answers Cancelled, as a closed dialog does. The Graph API
// answers "me" with the account's name and id and "me/picture" with data.url, an address on a
// picture server on this machine that serves the account's picture (blank) and 404 for any other.
// Init lasts for one run of the game (until the engine unloads everything). A login is kept in the
// save folder, as the SDK keeps it on the device between launches: Init reads it back and LogOut
// removes it.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult { }

    public interface IAccessTokenRefreshResult : IResult { }

    sealed class Result : ILoginResult, IGraphResult, IAccessTokenRefreshResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public AccessToken AccessToken { get; set; }
    }

    public sealed class AccessToken
    {
        internal AccessToken(string userId)
        {
            UserId = userId;
            TokenString = "token-" + userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; }
        public string UserId { get; }
    }

    public static class FB
    {
        static string accountName, accountId;
        static int initializedRun = -1;

        static string LoginFile => Path.Combine(Application.persistentDataPath, "FacebookLogin.txt");

        /// <summary>Host side: the account the login dialog would sign in with; a null id means none.</summary>
        public static void SetAccount(string name, string id)
        {
            accountName = name;
            accountId = id;
        }

        /// <summary>The token a login with the account now set makes, or null with none.</summary>
        internal static string AccountToken => accountId == null ? null : new AccessToken(accountId).TokenString;

        internal static string AccountId => accountId;

        public static bool IsInitialized => initializedRun == PlayerLoop.generation;

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            initializedRun = PlayerLoop.generation;
            AccessToken.CurrentAccessToken = File.Exists(LoginFile) ? new AccessToken(File.ReadAllText(LoginFile)) : null;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Debug.Log("FB: app activated");

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var result = new Result();
            if (accountId == null)
            {
                result.Cancelled = true;
            }
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken(accountId);
                File.WriteAllText(LoginFile, accountId);
                result.AccessToken = AccessToken.CurrentAccessToken;
            }
            callback?.Invoke(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            File.Delete(LoginFile);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            var result = new Result();
            string path = query.TrimStart('/').Split('?')[0];
            if (!IsLoggedIn || accountId == null || AccessToken.CurrentAccessToken.UserId != accountId)
            {
                result.Error = "An active access token must be used to query information about the current user.";
            }
            else if (path == "me")
            {
                result.ResultDictionary["name"] = accountName;
                result.ResultDictionary["id"] = accountId;
            }
            else if (path == "me/picture")
            {
                result.ResultDictionary["data"] = new Dictionary<string, object> { ["url"] = PictureServer.Url(accountId) };
            }
            else
            {
                result.Error = "Unknown path components: /" + path;
            }
            callback?.Invoke(result);
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                var result = new Result { Error = IsLoggedIn ? null : "No access token to refresh." };
                result.AccessToken = AccessToken.CurrentAccessToken;
                callback?.Invoke(result);
            }
        }
    }

    /// <summary>
    /// The server that data.url points at, on a free loopback port: the picture of the account now
    /// set is a blank placeholder; any other answers 404.
    /// </summary>
    static class PictureServer
    {
        static string address;

        internal static string Url(string id)
        {
            if (address == null)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                string root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/picture/";
                probe.Stop();
                var listener = new HttpListener();
                listener.Prefixes.Add(root);
                listener.Start();
                Task.Run(() => Serve(listener));
                address = root;
            }
            return address + id;
        }

        static async Task Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                context.Response.StatusCode = context.Request.Url.AbsolutePath == "/picture/" + FB.AccountId ? 200 : 404;
                context.Response.Close();
            }
        }
    }
}
