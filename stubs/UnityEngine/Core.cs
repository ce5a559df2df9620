// Stand-in for UnityEngine's small core types, not Unity itself: time, application settings,
// PlayerPrefs, JsonUtility, the log, Resources (an asset registry the host fills, as the editor fills
// Assets/Resources), maths types, cameras, colliders, sprites and textures, and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)PlayerLoop.time;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public static class Application
    {
        static string _persistentDataPath = "save";

        /// <summary>Set by the host; the folder is created when it is used.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(_persistentDataPath); return _persistentDataPath; }
            // Settable only in this stub; Unity's persistentDataPath is read-only and fixed per
            // platform.
            set { _persistentDataPath = Path.GetFullPath(value); }
        }

        public static string version { get; set; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;
    }

    /// <summary>Kept in PlayerPrefs.json in persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints are kept in this stub, while Unity's PlayerPrefs also stores floats and
        /// strings.
        /// </summary>
        static Dictionary<string, int> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, int> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value;

        /// <summary>
        /// Nothing reaches the file without Save here; Unity also writes PlayerPrefs to disk when
        /// the application quits.
        /// </summary>
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public static class JsonUtility
    {
        /// <summary>
        /// With IncludeFields this writes public fields and public properties but not private
        /// [SerializeField] fields, whereas Unity's JsonUtility writes public and [SerializeField]
        /// fields and skips properties.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
    }

    public static class Resources
    {
        static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        /// <summary>Host side: registers an asset under a path such as "Sounds/Click"; a GameObject leaves the scene.</summary>
        public static void Register(string path, Object asset)
        {
            assets.RemoveAll(pair => pair.Key == path);
            assets.Add(new KeyValuePair<string, Object>(path, asset));
            if (asset is GameObject go) PlayerLoop.MakeAsset(go);
        }

        public static T Load<T>(string path) where T : Object
        {
            foreach (KeyValuePair<string, Object> pair in assets)
            {
                if (pair.Key == path) return pair.Value as T ?? (pair.Value as GameObject)?.GetComponent<T>();
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            foreach (KeyValuePair<string, Object> pair in assets)
            {
                if (pair.Key.StartsWith(path + "/") && pair.Value is T asset) found.Add(asset);
            }
            return found.ToArray();
        }
    }

    public static class Mathf
    {
        public static float Round(float f) => (float)Math.Round(f);

        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y) : this(x, y, 0f) { }

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity => new Quaternion { w = 1f };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1f, 1f, 1f);
    }

    public enum DepthTextureMode { None = 0, Depth = 1 }

    public sealed class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }

        /// <summary>The first active, enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in PlayerLoop.scene)
                {
                    Camera camera = go.tag == "MainCamera" && go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    if (camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }

    public class Collider2D : Behaviour { }

    public sealed class Sprite : Object { }

    public sealed class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public sealed class RenderTexture : Object
    {
        /// <summary>
        /// Width, height and depth are dropped in this stub; Unity's RenderTexture keeps them.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { }

        public void DiscardContents(bool discardColor, bool discardDepth) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects() => PlayerLoop.scene.FindAll(go => go.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = PlayerLoop.SceneName };
    }
}
