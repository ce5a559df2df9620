using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Finds the level by the name Instantiate gives a copy, the source name plus " (Clone)"; the
    /// Assert.Null checks expect a real null when no level is loaded.
    /// </summary>
    static GameObject LevelObject(int level) => GameObject.Find("Level" + level + " (Clone)");

    void Unlock(params int[] levels)
    {
        // Edits the level assets directly, so a test can start a later level without finishing the
        // ones before it.
        foreach (int level in levels) Asset(level).isLevelLocked = false;
    }

    void Finish(int coins, bool unique)
    {
        // Coins are added one action each and the unique item after them; StopTimer always runs
        // just before EvaluateLevel, in the same action.
        for (int i = 0; i < coins; i++) Click(() => Levels.AddItem(EItemType.Coin));
        if (unique) Click(() => Levels.AddItem(EItemType.Unique));
        Click(() => { Levels.StopTimer(); Levels.EvaluateLevel(); });
    }

    [Fact]
    public void PlayingTheSelectedLevelLoadsItWithTheCharacterAtItsCheckpointAndTheHud()
    {
        Unlock(2);
        PlayLevel(2);

        Assert.Contains("Analytics level_start Level2", Log.ToString());
        // The loaded copy sits at height 20, and the character must stand exactly on the object
        // tagged Checkpoint, compared through the positions' ToString text.
        Assert.Equal(20f, LevelObject(2).transform.position.y);
        Assert.Equal(GameObject.FindWithTag("Checkpoint").transform.position.ToString(), Character.transform.position.ToString());
        Assert.Same(Character.transform, Object.FindObjectOfType<CinemachineVirtualCamera>().Follow);
        Assert.True(Lordator.allowMovement);
        Assert.True(Music.AS_DayAmbientLoop.isPlaying);
        Assert.False(Active("Drag"));
        Assert.True(Active("Buttons") && Active("Stick"));
        Assert.True(Active("HUD"));
        Assert.False(Active("Map"));
        Assert.Equal("Level2", Get<Text>("LevelName").text);
        float bar = UI.ingameScreen.timeBar.localPosition.x;
        // One second is 60 frames, in which the time bar must have moved left.
        Run(1f);
        Assert.True(UI.ingameScreen.timeBar.localPosition.x < bar);
    }

    [Fact]
    public void ALockedOrUnknownLevelIsRefusedAndNothingLoads()
    {
        OpenMap();
        // Level 3 is still locked here, so selecting and playing it must only log the refusal.
        Click(() => Get<MapLevel>("MapLevel3").ClickLevel());
        Click(() => UI.mapScreen.PlaySelectedLevel());
        Assert.Contains("LoadLevelName isGameLevelName(false) : LevelLocked", Log.ToString());

        Click(() => Levels.LoadLevelName("Nowhere"));
        Assert.Contains("Level NOT Found", Log.ToString());
        // Half a second (30 frames) after both refusals, still nothing has been built.
        Run(0.5f);
        Assert.Null(LevelObject(3));
        Assert.Null(Character);
        Assert.False(Active("HUD"));
    }

    [Fact]
    public void TheIntroCinematicPlaysBeforeTheLevelLoadsWhenItsClipEnds()
    {
        OpenMap();
        Click(() => Music.StartMenuMusicLoop(0));
        Click(() => Get<MapLevel>("MapLevel1").ClickLevel());
        Click(() => UI.mapScreen.PlaySelectedLevel());

        // From the map, level 1 first plays its intro video: the menu music stops and the
        // on-screen controls stay hidden.
        Assert.False(Music.AS_TemaPrincipalMenus.isPlaying);
        Assert.True(Get<UnityEngine.Video.VideoPlayer>("VideoPlayer").isPlaying);
        Assert.False(Active("Buttons"));
        Assert.False(Active("Cinematic"));
        // Cinematic is absent right after the click and active by 0.5 s (30 frames), while the
        // level is not built yet.
        Run(0.5f);
        Assert.True(Active("Cinematic"));
        Assert.Null(LevelObject(1));

        // 2.6 s more makes 3.1 s in all (186 frames); by then the level exists and the video and
        // cinematic objects are gone.
        Run(2.6f);
        Assert.NotNull(LevelObject(1));
        Assert.False(Active("Cinematic"));
        Assert.False(Active("VideoPlayer"));
        Assert.True(Active("Buttons") && Active("Stick"));
    }

    [Fact]
    public void PlayWithNothingSelectedStartsTheMapsFirstLevel()
    {
        OpenMap();
        // With no level selected on the map, level 1 starts, intro video included; 3.1 s is the
        // same wait as in the intro test.
        Click(() => UI.mapScreen.PlaySelectedLevel());

        Assert.Contains("Analytics level_start Level1", Log.ToString());
        Assert.True(Get<UnityEngine.Video.VideoPlayer>("VideoPlayer").isPlaying);
        Run(3.1f);
        Assert.NotNull(LevelObject(1));
        Assert.True(Active("HUD"));
    }

    [Fact]
    public void TheHudTimesTheLevelCountsItemsAndOpensThePauseScreen()
    {
        PlayLevel(1);
        InGameController hud = UI.ingameScreen;

        // 30 s is 1800 frames; the bar is then near -200, with red 1 and green about 0.5.
        Run(30f);
        Assert.InRange(hud.timeBar.localPosition.x, -210f, -190f);
        Assert.InRange(hud.timeBarImage.color.g, 0.45f, 0.55f);
        Assert.Equal(1f, hud.timeBarImage.color.r);
        // 31 s more makes 61 s, past the 01:00 that the win screen shows as level 1's maximum; the
        // bar ends near -400 and one more second leaves it exactly where it was.
        Run(31f);
        float frozen = hud.timeBar.localPosition.x;
        Assert.InRange(frozen, -400f, -390f);
        Run(1f);
        Assert.Equal(frozen, hud.timeBar.localPosition.x);

        // The HUD counts two of four coins and one of one unique item, while the saved asset stays
        // at 0 during play.
        Click(() => { Levels.AddItem(EItemType.Coin); Levels.AddItem(EItemType.Coin); Levels.AddItem(EItemType.Unique); });
        Assert.Equal("2 / 4", Get<TMPro.TextMeshProUGUI>("Spirits").text);
        Assert.Equal("1 / 1", Get<TMPro.TextMeshProUGUI>("PeyoteCount").text);
        Assert.Equal(2, Levels.ActualGameLevel.collectedObjects);
        Assert.Equal(0, Asset(1).collectedObjects);

        // PlayerLoop.Call runs no frame, so the pause screen is not up yet; within 0.1 s (6
        // frames) it is, with time stopped and the controls hidden.
        PlayerLoop.Call(() => hud.OpenPauseScreen());
        Assert.False(Active("Pause"));
        Run(0.1f);
        Assert.True(Active("Pause"));
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Active("Buttons"));
    }

    [Fact]
    public void ReadyMessagesShowInTurnAndCancelHidesThem()
    {
        PlayLevel(1);
        InGameController hud = UI.ingameScreen;

        // With 3 s given, Ready1 shows at 0.6 s, Ready2 has replaced it by 1.6 s, and by 3.1 s
        // Ready3 is not shown.
        Click(() => hud.showReadyMessage(3f));
        Run(0.6f);
        Assert.True(Active("Ready1"));
        Run(1f);
        Assert.True(Active("Ready2"));
        Assert.False(Active("Ready1"));
        Run(1.5f);
        Assert.False(Active("Ready3"));

        Click(() => hud.showReadyMessage(3f));
        Run(0.6f);
        Click(() => hud.cancelReadyMessage());
        Run(1f);
        Assert.False(Active("Ready1") || Active("Ready2"));
    }

    [Fact]
    public void TheTutorialRocksShowTheirPanelForTheCharacterOnlyAndBlockReentryAfterExit()
    {
        PlayLevel(1);
        var rocks = GameObject.Find("Rocks").GetComponent<TutorialRocks>();
        Collider2D character = Character.GetComponent<Collider2D>();

        // The Activator's collider is not the character's, so no panel may open.
        Click(() => rocks.OnTriggerEnter2D(GameObject.Find("Activator").GetComponent<Collider2D>()));
        Assert.False(Active("Tutorial1"));

        Click(() => rocks.OnTriggerEnter2D(character));
        Assert.True(Active("Tutorial1"));
        Assert.False(Active("PauseButton"));

        // Exit, then re-entry with no frame between: 12 frames later the panel is hidden and the
        // pause button is back, yet a later Click entry opens the panel again.
        Click(() => rocks.OnTriggerExit2D(character));
        PlayerLoop.Call(() => rocks.OnTriggerEnter2D(character));
        Run(0.2f);
        Assert.False(Active("Tutorial1"));
        Assert.True(Active("PauseButton"));

        Click(() => rocks.OnTriggerEnter2D(character));
        Assert.True(Active("Tutorial1"));
    }

    [Fact]
    public void ThePauseScreenResumesReloadsAndLeavesForTheMenuOrTheMap()
    {
        PlayLevel(1);
        void Pause() => Click(() => { UI.ShowInGamePauseScreen(); UI.ShowButtonControls(false); });

        Pause();
        var pause = UI.pauseScreen;
        Assert.Equal("LevelTag1", Get<Image>("LevelTag").sprite.name);
        Click(() => pause.MuteAudio());
        Assert.True(Active("PauseSoundOff"));
        Click(() => pause.ReturnToGame());
        Assert.False(Active("Pause"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Active("Buttons"));

        Pause();
        GameObject before = LevelObject(1);
        Click(() => pause.ReloadLevel());
        // before == null goes through UnityEngine.Object's operator, true for a destroyed object;
        // Assert.Null would fail, as the reference itself is not null.
        Assert.True(before == null);
        Assert.NotNull(LevelObject(1));
        Assert.False(Active("Pause"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Active("Buttons") && Active("Stick"));

        Pause();
        Click(() => pause.CloseScreenAndLoadMenu());
        // Leaving for the menu is logged as a failed run and must leave no level or character
        // behind.
        Assert.Contains("Analytics level_fail FAIL_LEVEL_DATA", Log.ToString());
        Assert.True(Active("MainMenu"));
        Assert.False(Active("HUD") || Active("Pause"));
        Assert.Null(LevelObject(1));
        Assert.Null(Character);

        PlayLevel(1);
        Pause();
        Click(() => pause.CloseScreenAndLoadMap());
        Assert.True(Active("Map"));
        Assert.Null(LevelObject(1));
    }

    [Fact]
    public void DeathFadesOutReloadsTheLevelInTheMiddleAndEndsWithMovement()
    {
        PlayLevel(1);
        GameObject before = LevelObject(1);

        Click(() => Levels.CharacterIsKilled());
        Assert.True(Active("Transition"));
        // Right after the kill, the fade is up and the old level is not destroyed yet.
        Assert.True(before != null);

        // Within 30 frames the level has been replaced under the transition; by 1.5 s the
        // transition is gone and movement is allowed again.
        Run(0.5f);
        Assert.True(before == null);
        Assert.NotNull(LevelObject(1));
        Assert.NotNull(Character);
        Assert.True(Active("Transition"));

        Run(1f);
        Assert.False(Active("Transition"));
        Assert.True(Lordator.allowMovement);
        Assert.True(Active("HUD"));
    }

    [Fact]
    public void FinishingALevelScoresItsStarsSavesAndUnlocksTheNextAndShowsTheWinScreen()
    {
        PlayLevel(1);
        // 4.3 s is 258 frames of play before finishing with all four coins and the unique item,
        // which earns all three stars and evaluation 3.
        Run(4.3f);
        Finish(4, true);

        Assert.Contains("Analytics level_complete WIN_LEVEL_DATA", Log.ToString());
        GameLevel saved = Asset(1);
        Assert.True(saved.Star_Earth && saved.Star_Spirit && saved.Star_Wisdom && saved.isComplete);
        Assert.Equal(3, saved.LevelEvaluation);
        Assert.False(Asset(2).isLevelLocked);
        Assert.True(Asset(2).isLevelSelected);
        Assert.False(Lordator.allowMovement);

        Assert.True(Active("Win"));
        Assert.False(Active("HUD"));
        Assert.True(Active("StarSpirit") && Active("StarEarth") && Active("StarWisdom"));
        Assert.True(Active("Coin4") && Active("WinPeyote"));
        Assert.Equal("00:05", Get<Text>("Time").text);
        Assert.Equal("01:00", Get<Text>("MaxTime").text);
        Assert.True(Active("NextButton"));
        Assert.False(Active("EndButton"));

        // The stars and the unlock must still be in the level assets after Restart.
        Restart();
        Assert.True(Asset(1).Star_Spirit);
        Assert.False(Asset(2).isLevelLocked);
    }

    [Fact]
    public void ALaterRunKeepsTheBestCountAndTimeButScoresOnlyItsOwnStars()
    {
        PlayLevel(1);
        // 61 s with four coins and no unique item gives one star, and it is not Wisdom.
        Run(61f);
        Finish(4, false);
        Assert.Equal(1, Levels.EvaluateLevel(false));
        Assert.False(Asset(1).Star_Wisdom);

        Click(() => UI.winScreen.ReloadLevel());
        // A camera without a music controller still scores and saves the run.
        Levels.MyMusicController = null;
        Finish(1, true);

        // The faster second run, with one coin and the unique item, keeps the best count 4 and a
        // time under 61 s, but saves only its own Earth and Wisdom stars, so evaluation 2.
        GameLevel saved = Asset(1);
        Assert.Equal(4, saved.collectedObjects);
        Assert.True(saved.Star_Earth && saved.Star_Wisdom);
        Assert.False(saved.Star_Spirit);
        Assert.True(saved.actualTime < 61f);
        Assert.Equal(2, saved.LevelEvaluation);
        Assert.False(Active("Coin2"));
    }

    [Fact]
    public void TheWinScreenLoadsTheNextLevelReloadsAndReturnsToTheMapWithMenuMusic()
    {
        PlayLevel(1);
        // Finishing with nothing collected still opens the win screen, which is all its buttons
        // need.
        Finish(0, false);

        Click(() => UI.winScreen.LoadNextLevel());
        Assert.Null(LevelObject(1));
        Assert.NotNull(LevelObject(2));
        Assert.Equal("Level2", Get<Text>("LevelName").text);
        Assert.False(Active("Win"));

        Finish(0, false);
        GameObject before = LevelObject(2);
        Click(() => UI.winScreen.ReloadLevel());
        Assert.True(before == null);
        Assert.NotNull(LevelObject(2));

        Finish(0, false);
        Click(() => UI.winScreen.ReturnToMap());
        Assert.True(Music.AS_TemaPrincipalMenus2.isPlaying);
        Assert.True(Active("Map"));
        Assert.Null(LevelObject(2));
        // After level 2 is finished, the map shows level 3 as selected.
        Assert.True(Active("Selected3"));
    }

    [Fact]
    public void TheLastLevelPlaysItsEndCinematicThenTheWinScreenLeadsToAllLevelsComplete()
    {
        Unlock(2, 3);
        PlayLevel(3);
        Finish(0, false);

        // Level 3 is the last: the end video plays before the win screen, which then offers
        // EndButton instead of NextButton.
        Assert.False(Active("Win"));
        Assert.True(Get<UnityEngine.Video.VideoPlayer>("VideoPlayer").isPlaying);
        Run(3.1f);
        Assert.True(Active("Win"));
        Assert.True(Active("EndButton"));
        Assert.False(Active("NextButton"));

        Click(() => UI.winScreen.LoadNextLevel());
        Assert.True(Active("AllLevelsComplete"));
        Assert.Null(LevelObject(3));

        Click(() => Get<AllLevelComplete>("AllLevelsComplete").ReturnToMap());
        Assert.True(Active("Map"));
        Assert.False(Active("AllLevelsComplete"));
    }

    [Fact]
    public void TheActivatorSwitchesItsObjectsOnInOrderAfterTheDelaysOnce()
    {
        PlayLevel(1);
        GameObject activator = GameObject.Find("Activator");
        var trigger = activator.GetComponent<TriggerMovementObject>();
        // Children 1 to 3 of the Activator, so platforms[0] is child 1.
        GameObject[] platforms = { activator.transform.GetChild(1).gameObject, activator.transform.GetChild(2).gameObject, activator.transform.GetChild(3).gameObject };

        Click(() => trigger.OnTriggerEnter2D(GameObject.Find("Rocks").GetComponent<Collider2D>()));
        Assert.True(activator.GetComponent<Collider2D>().enabled);

        // PlayerLoop.Call runs no frame, so the delays below count from this call.
        PlayerLoop.Call(() => trigger.OnTriggerEnter2D(Character.GetComponent<Collider2D>()));
        Assert.False(activator.GetComponent<Collider2D>().enabled);
        Assert.True(Music.ASFX_ActivatorObject.isPlaying);
        Assert.True(trigger.anim.GetBool("Start"));
        // 0.95 s is 57 frames and 1.05 s is 63: platforms[1] turns on between them, then
        // platforms[0] by 1.55 s and platforms[2] by 2.05 s, each still off half a second earlier.
        Run(0.95f);
        Assert.False(platforms[1].activeSelf);
        Run(0.1f);
        Assert.True(platforms[1].activeSelf);
        Assert.False(platforms[0].activeSelf);
        Run(0.5f);
        Assert.True(platforms[0].activeSelf);
        Assert.False(platforms[2].activeSelf);
        Run(0.5f);
        Assert.True(platforms[2].activeSelf);
    }

    [Fact]
    public void TheWindmillTurnsAHundredDegreesASecond()
    {
        PlayLevel(1);
        Transform windmill = GameObject.Find("Windmill").transform;
        float start = windmill.eulerAngles.y;
        Run(1f);
        // 60 frames at 100 degrees a second give about 100 in y, within a degree, as long as the
        // angle does not wrap past 360.
        Assert.InRange(windmill.eulerAngles.y - start, 99f, 101f);
    }
}
