using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Facebook.Unity;
using Firebase.Database;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start does, in a fresh save folder, with the sample account and
/// database, no one logged in, and the log captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter Log = new StringWriter();
    readonly TextWriter console = Console.Out;
    protected Dictionary<string, GameObject> Objects;

    protected GameTest()
    {
        Console.SetOut(Log);
        Application.persistentDataPath = SaveFolder;
        FB.SetAccount("Ana Demo", "1001");
        FirebaseDatabase.JsonFile = Path.Combine(AppContext.BaseDirectory, "database.json");
        Restart();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(SaveFolder, true);
    }

    /// <summary>A new run of the game in the same process: everything unloaded, the scene built again.</summary>
    protected void Restart()
    {
        PlayerLoop.UnloadAll();
        // A new process starts with StartObject's static boot flag cleared.
        typeof(StartObject).GetField("init", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Objects = SceneBuilder.Build();
        Run(0.1f);
    }

    protected static UIManager UI => BaseManager<UIManager>.GetInstance();
    protected static LevelGameManager Levels => BaseManager<LevelGameManager>.GetInstance();
    protected static DatabaseManager Database => BaseManager<DatabaseManager>.GetInstance();

    protected T Get<T>(string name) => Objects[name].GetComponent<T>();

    protected bool Active(string name) => Objects[name].activeInHierarchy;

    protected static void Run(float seconds) => PlayerLoop.Run(seconds);

    /// <summary>A click: the call, then the frames after it.</summary>
    protected static void Click(Action action)
    {
        PlayerLoop.Call(action);
        Run(0.1f);
    }

    /// <summary>Runs the loop until the condition holds, for at most ten seconds of real time.</summary>
    protected static void RunUntil(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "timed out");
            Run(0.1f);
            Thread.Sleep(5);
        }
    }

    protected static GameLevel Asset(int level) => Resources.Load<GameLevel>("GameLevelData/GameLevel" + level);

    protected void OpenMap()
    {
        Click(() => Get<SplashScreen>("Splash").ShowMainMenu());
        Click(() => Get<SplashScreen>("Splash").CloseThisWindow());
        Click(() => UI.mainScreen.CloseAndShowMap());
    }

    /// <summary>From the map: the level's button, then play; an intro cinematic is skipped.</summary>
    protected void PlayLevel(int level)
    {
        OpenMap();
        Click(() => Get<MapLevel>("MapLevel" + level).ClickLevel());
        Click(() => UI.mapScreen.PlaySelectedLevel());
        if (Asset(level).playCinematic)
        {
            Run(0.6f);
            Click(() => Get<SkipCinematicScreen>("Cinematic").Skip());
        }
    }

    protected static InGameMusicController Music => Camera.main.GetComponent<InGameMusicController>();

    protected static float Mixer(string parameter)
    {
        Assert.True(Resources.Load<UnityEngine.Audio.AudioMixer>("GeneralMixer").GetFloat(parameter, out float value));
        return value;
    }

    protected static GameObject Character => GameObject.Find("Character (Clone)");
}
