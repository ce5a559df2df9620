// Stand-in for the Firebase SDK for Unity (app, auth and realtime database), a server: a small working
// replacement, not the SDK. Signing in with the Facebook token of the Facebook stand-in's account gives
// a user whose UserId is made from that account's id; any other token fails the task. StateChanged is
// raised whenever the current user changes. The signed-in user's id is kept in the save folder, as the
// SDK keeps it on the device, so it is the current user again in the next run; SignOut removes it.
// The database reads a JSON tree from a file that the host
// names. Results come back as finished tasks, so ContinueWith runs them on the caller's scheduler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Facebook.Unity;

namespace Firebase
{
    public sealed class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();

        internal string DatabaseUrl { get; set; }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string databaseUrl) => app.DatabaseUrl = databaseUrl;
    }
}

namespace Firebase.Auth
{
    public sealed class Credential
    {
        internal Credential(string token) { Token = token; }

        internal string Token { get; }
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken) => new Credential(accessToken);
    }

    public sealed class FirebaseUser
    {
        internal FirebaseUser(string userId) { UserId = userId; }

        public string UserId { get; }
        public string Email { get; internal set; }
    }

    public sealed class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        public event EventHandler StateChanged;

        FirebaseUser currentUser;
        int loadedRun = -1;

        static string UserFile => Path.Combine(UnityEngine.Application.persistentDataPath, "FirebaseUser.txt");

        /// <summary>Read back from the save folder once a run.</summary>
        public FirebaseUser CurrentUser
        {
            get
            {
                if (loadedRun != UnityEngine.PlayerLoop.generation)
                {
                    loadedRun = UnityEngine.PlayerLoop.generation;
                    currentUser = File.Exists(UserFile) ? new FirebaseUser(File.ReadAllText(UserFile)) : null;
                }
                return currentUser;
            }
        }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            if (credential.Token == null || credential.Token != FB.AccountToken)
            {
                return Task.FromException<FirebaseUser>(new InvalidOperationException("The supplied auth credential is malformed or has expired."));
            }
            string userId = "uid-" + FB.AccountId;
            if (CurrentUser?.UserId != userId) SetUser(new FirebaseUser(userId));
            File.WriteAllText(UserFile, userId);
            return Task.FromResult(CurrentUser);
        }

        public void SignOut()
        {
            SetUser(null);
            File.Delete(UserFile);
        }

        void SetUser(FirebaseUser user)
        {
            if (CurrentUser == user) return;
            currentUser = user;
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        /// <summary>Host side: the JSON file that holds the database tree.</summary>
        public static string JsonFile { get; set; }

        public DatabaseReference RootReference => new DatabaseReference(string.Empty);

        public DatabaseReference GetReference(string path) => new DatabaseReference(path);
    }

    public sealed class DatabaseReference
    {
        readonly string path;

        internal DatabaseReference(string path) { this.path = path; }

        public Task<DataSnapshot> GetValueAsync()
        {
            try
            {
                var root = new DataSnapshot(null, JsonNode.Parse(File.ReadAllText(FirebaseDatabase.JsonFile)));
                return Task.FromResult(path.Length == 0 ? root : root.Child(path));
            }
            catch (Exception e) when (e is IOException || e is JsonException || e is ArgumentException || e is UnauthorizedAccessException)
            {
                return Task.FromException<DataSnapshot>(e);
            }
        }
    }

    public sealed class DataSnapshot
    {
        readonly JsonNode node;

        internal DataSnapshot(string key, JsonNode node)
        {
            Key = key;
            this.node = node;
        }

        public string Key { get; }

        /// <summary>In key order: whole-number keys first, numerically, then the rest.</summary>
        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                IEnumerable<KeyValuePair<string, JsonNode>> pairs = node switch
                {
                    JsonObject obj => obj,
                    JsonArray array => array.Select((item, i) => new KeyValuePair<string, JsonNode>(i.ToString(), item)),
                    _ => Enumerable.Empty<KeyValuePair<string, JsonNode>>()
                };
                return pairs.Where(p => p.Value != null)
                    .OrderBy(p => int.TryParse(p.Key, out _) ? 0 : 1)
                    .ThenBy(p => int.TryParse(p.Key, out int n) ? n : 0)
                    .ThenBy(p => p.Key, StringComparer.Ordinal)
                    .Select(p => new DataSnapshot(p.Key, p.Value))
                    .ToList();
            }
        }

        public bool HasChild(string path) => Child(path).node != null;

        public DataSnapshot Child(string path)
        {
            JsonNode current = node;
            string key = Key;
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                key = part;
                current = current switch
                {
                    JsonObject obj => obj[part],
                    JsonArray array when int.TryParse(part, out int i) && i >= 0 && i < array.Count => array[i],
                    _ => null
                };
            }
            return new DataSnapshot(key, current);
        }

        public object GetValue(bool useExportFormat) => ToValue(node);

        static object ToValue(JsonNode value)
        {
            switch (value)
            {
                case JsonObject obj:
                    return obj.ToDictionary(p => p.Key, p => ToValue(p.Value));
                case JsonArray array:
                    return array.Select(ToValue).ToList();
                case JsonValue scalar:
                    JsonElement element = scalar.GetValue<JsonElement>();
                    switch (element.ValueKind)
                    {
                        case JsonValueKind.String: return element.GetString();
                        case JsonValueKind.Number: return element.TryGetInt64(out long whole) ? whole : (object)element.GetDouble();
                        case JsonValueKind.True: return true;
                        case JsonValueKind.False: return false;
                    }
                    return null;
                default:
                    return null;
            }
        }
    }
}
