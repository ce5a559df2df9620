/*
 * Drives the menu flow through the shared test base: it boots the scene, clicks through the
 * splash, main menu, map, lineup and popup, and checks which objects are active and what the audio
 * mixer reads afterwards. Each step runs through Click, so the asserted state is the one left
 * after that call. The mute check launches the example build as a child process twice, which
 * exercises state that must survive the process ending. A small class at the end checks the lookup
 * rules of the two-key dictionary.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void BootStartsTheManagersInOrderAndTheSplashLeadsToTheMainMenu()
    {
        // The four manager components must sit on the master object in exactly this order, because
        // Assert.Equal compares the sequence of types position by position.
        GameObject master = GameObject.Find("_MasterGame");
        Assert.Equal(new[] { typeof(DatabaseManager), typeof(FBManager), typeof(SerializeManager), typeof(LevelGameManager) },
            master.GetComponents<MyBaseMananger>().Select(m => m.GetType()));
        Assert.Same(Get<UIManager>("UI"), UI);
        Assert.True(Active("Splash"));
        Assert.False(Active("MainMenu"));

        // ShowMainMenu alone does not hide the splash; the splash only becomes inactive after the
        // separate CloseThisWindow call.
        Click(() => Get<SplashScreen>("Splash").ShowMainMenu());
        Click(() => Get<SplashScreen>("Splash").CloseThisWindow());

        Assert.True(Active("MainMenu"));
        Assert.False(Active("Splash"));
        Assert.Equal("Ver 1.0", Get<UnityEngine.UI.Text>("Version").text);

        // A second start object boots nothing again, so the menu music plays on.
        Click(() => Music.StartMenuMusicLoop(0));
        Click(() => UnityEngine.Object.Instantiate(Objects["StartObject"]));
        Assert.True(Music.AS_TemaPrincipalMenus.isPlaying);
    }

    [Fact]
    public void TheMainMenuMutesOpensTheMapAndTheLineupAndShowsTheNews()
    {
        Click(() => Get<SplashScreen>("Splash").ShowMainMenu());
        MainMenuController menu = UI.mainScreen;

        Click(() => menu.MuteAudio());
        // Muting drives the master mixer parameter to -80, the mixer's silent floor. A second
        // MuteAudio call toggles it back to 0, so the same call both mutes and unmutes.
        Assert.Equal(-80f, Mixer("Volume Master"));
        Assert.True(Active("MenuSoundOff"));
        Assert.False(Active("MenuSoundOn"));
        Click(() => menu.MuteAudio());
        Assert.Equal(0f, Mixer("Volume Master"));
        Assert.True(Active("MenuSoundOn"));

        Click(() => menu.QuitarBackground());
        Assert.True(UI.TMPNoBackground);

        Click(() => Database.LoadNews());
        Click(() => menu.FullWithNews());
        // The two loaded news entries appear in list order, joined by a single newline.
        Assert.Equal("Boletos a la venta este viernes\nNuevo nivel disponible en el mapa", Get<UnityEngine.UI.Text>("News").text);

        Click(() => menu.CloseAndShowMap());
        Assert.True(Active("Map"));
        Assert.True(Active("MapArea"));
        Assert.False(Active("MainMenu"));

        Click(() => UI.mapScreen.BackToMenu());
        Click(() => menu.CloseAndShowLineup());
        Assert.True(Active("Lineup"));
        Assert.False(Active("MainMenu"));
    }

    [Fact]
    public void MuteIsSavedOnQuitAndRestoredAtTheNextStart()
    {
        string RunExample(string commands)
        {
            // The save folder is passed as an argument, so both runs below read and write the same
            // saved state.
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Example.dll")}\" \"{SaveFolder}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using Process process = Process.Start(start);
            process.StandardInput.Write(commands);
            // Closing standard input marks the end of the command script, so the child can finish
            // instead of waiting for more commands.
            process.StandardInput.Close();
            // The output is read to the end before WaitForExit, so a full output pipe cannot block
            // the child while the parent waits for it to exit.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        RunExample("Splash ShowMainMenu\nMainMenu MuteAudio\n");
        // The second run only opens the menu and prints the screen. MenuSoundOff can only be
        // active here if the mute set in the first run was saved and loaded back.
        string screen = RunExample("Splash ShowMainMenu\nscreen\n");

        Assert.Contains("MenuSoundOff", screen);
        Assert.DoesNotContain("MenuSoundOn", screen);
    }

    [Fact]
    public void TheMapMovesOneScreenAtATimeWithinItsBounds()
    {
        OpenMap();
        MapScreenController map = UI.mapScreen;
        Transform area = map.mapArea;

        // On the first screen MoveLastWorld has nowhere to go, so x stays at 0.
        Click(() => map.MoveLastWorld());
        Assert.Equal(0f, area.position.x);

        // Two calls in the same click move the map by one screen only: x goes from 0 to -20, not
        // to -40.
        Click(() => { map.MoveNextWordl(); map.MoveNextWordl(); });
        Run(0.5f);
        Assert.Equal(-20f, area.position.x);

        // SetMapPosition jumps with no delay. One screen is 20 units, so index 2 gives x = -40.
        // From there, MoveNextWordl is held at that last bound and MoveLastWorld goes back to -20.
        Click(() => map.SetMapPosition(2f));
        Assert.Equal(-40f, area.position.x);
        Click(() => map.MoveNextWordl());
        Run(0.5f);
        Assert.Equal(-40f, area.position.x);

        Click(() => map.MoveLastWorld());
        Run(0.5f);
        Assert.Equal(-20f, area.position.x);
    }

    [Fact]
    public void AMapLevelClickSelectsItsLevelAndUnselectsTheOthers()
    {
        OpenMap();

        Click(() => Get<MapLevel>("MapLevel1").ClickLevel());
        Assert.True(Active("Selected1"));

        Click(() => Get<MapLevel>("MapLevel2").ClickLevel());
        Assert.True(Active("Selected2"));
        Assert.False(Active("Selected1"));
        // The level that was clicked last becomes the current game level.
        Assert.Same(Asset(2), Levels.ActualGameLevel);

        Click(() => UI.mapScreen.MuteAudio());
        Assert.True(Active("MapSoundOff"));
        Assert.Equal(-80f, Mixer("Volume Master"));

        Click(() => UI.mapScreen.BackToMenu());
        Assert.True(Active("MainMenu"));
        Assert.False(Active("Map"));
        Assert.False(Active("MapArea"));
        // The mute set on the map also shows on the main menu, because both screens read the same
        // mute state.
        Assert.True(Active("MenuSoundOff"));
    }

    [Fact]
    public void APopupOpensWithoutItsConfirmButtonUntilActivated()
    {
        var popup = Get<PopupScreenController>("Popup");

        Click(() => popup.OpenScreen());
        Assert.True(Active("Popup"));
        // The confirm button stays hidden until ActivateButton is called. ConfirmButton then
        // closes the whole popup.
        Assert.False(Active("PopupConfirm"));

        Click(() => popup.ActivateButton());
        Assert.True(Active("PopupConfirm"));

        Click(() => popup.ConfirmButton());
        Assert.False(Active("Popup"));
    }
}

public class MultiKeyDictionaryTests
{
    [Fact]
    public void ReadingAMissingKeyAddsAnEmptyInnerDictionaryAndContainsKeyAddsNothing()
    {
        var dictionary = new MultiKeyDictionary<string, int, string>();

        // ContainsKey on a missing outer key returns false without adding an entry.
        Assert.False(dictionary.ContainsKey("a", 1));
        Assert.Empty(dictionary);

        // Reading a missing outer key through the indexer does add an empty inner dictionary,
        // which is why the count rises to one. Writing through that inner dictionary then adds no
        // second outer entry.
        Assert.Empty(dictionary["a"]);
        Assert.Single(dictionary);

        dictionary["a"][1] = "one";
        Assert.True(dictionary.ContainsKey("a", 1));
        Assert.False(dictionary.ContainsKey("a", 2));
        Assert.Single(dictionary);
    }
}
