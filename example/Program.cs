// The start: does the engine's part and no more. It sets the save folder, the Facebook stand-in's
// account and the database file, builds the scene, runs the player loop and reads commands, one a line:
//   <object> <method> [args]   calls that public method on the object's component that has it, then runs 0.1 s
//   wait <seconds>             runs the loop that long, in step with the clock
//   press|release <control>    presses or releases a control of the input device
//   screen                     prints the active objects with their texts and sprites
// End of input quits.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Facebook.Unity;
using Firebase.Database;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Application.persistentDataPath = args.Length > 0 ? args[0] : "save";
        FB.SetAccount("Ana Demo", "1001");
        FirebaseDatabase.JsonFile = Path.Combine(AppContext.BaseDirectory, "database.json");
        Dictionary<string, GameObject> objects = SceneBuilder.Build();
        Run(0.1f);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Execute(line, objects);
        }
        PlayerLoop.Quit();
    }

    /// <summary>Runs the loop for that many seconds in step with the clock, as the engine does.</summary>
    static void Run(float seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        for (int frame = 1; frame <= (int)Math.Round(seconds / PlayerLoop.FrameTime); frame++)
        {
            PlayerLoop.Run(PlayerLoop.FrameTime);
            TimeSpan due = TimeSpan.FromSeconds(frame * PlayerLoop.FrameTime);
            if (clock.Elapsed < due) Thread.Sleep(due - clock.Elapsed);
        }
    }

    static void Execute(string line, Dictionary<string, GameObject> objects)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "wait":
                Run(float.Parse(rest, CultureInfo.InvariantCulture));
                return;
            case "press":
                InputManager.ActiveDevice.Press(Enum.Parse<InputControlType>(rest));
                return;
            case "release":
                InputManager.ActiveDevice.Release(Enum.Parse<InputControlType>(rest));
                return;
            case "screen":
                foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) Print(root, 0);
                return;
        }
        for (int split = words.Length - 1; split >= 1; split--)
        {
            GameObject target = Find(string.Join(" ", words.Take(split)), objects);
            if (target == null) continue;
            Invoke(target, words[split], words.Skip(split + 1).ToArray(), objects);
            Run(0.1f);
            return;
        }
        Console.WriteLine("No object for: " + line);
    }

    /// <summary>A scene object the start built, active or not, else an active one of that name.</summary>
    static GameObject Find(string name, Dictionary<string, GameObject> objects)
        => objects.TryGetValue(name, out GameObject built) && built != null ? built : GameObject.Find(name);

    static void Invoke(GameObject target, string methodName, string[] args, Dictionary<string, GameObject> objects)
    {
        foreach (MonoBehaviour component in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m =>
                m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length
                && (args.Length <= m.GetParameters().Length || m.GetParameters().Length == 1));
            if (method == null) continue;
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length == 1 && args.Length > 1) args = new[] { string.Join(" ", args) };
            object[] values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType, objects) : p.DefaultValue).ToArray();
            PlayerLoop.Call(() =>
            {
                try
                {
                    method.Invoke(component, values);
                }
                catch (TargetInvocationException e)
                {
                    UnityEngine.Debug.LogError(e.InnerException);
                }
            });
            return;
        }
        Console.WriteLine($"{target.name} has no method {methodName}");
    }

    static object Convert(string text, Type type, Dictionary<string, GameObject> objects)
    {
        if (type.IsEnum) return Enum.Parse(type, text, true);
        if (type == typeof(GameObject)) return Find(text, objects);
        if (typeof(Component).IsAssignableFrom(type))
        {
            return Find(text, objects)?.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
        }
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static void Print(GameObject go, int depth)
    {
        if (!go.activeInHierarchy) return;
        string line = new string(' ', depth * 2) + go.name;
        foreach (Component component in go.GetComponents<Component>())
        {
            if (component is Text text) line += " \"" + text.text.Replace("\n", " | ") + "\"";
            if (component is TextMeshProUGUI tmp) line += " \"" + tmp.text + "\"";
            if (component is Image image) line += " [" + (image.sprite != null ? image.sprite.name : "no sprite") + "]";
        }
        Console.WriteLine(line);
        for (int i = 0; i < go.transform.childCount; i++) Print(go.transform.GetChild(i).gameObject, depth + 1);
    }
}
