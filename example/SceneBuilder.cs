// The engine's part of the start: builds the scene that Unity would load as "Main", with every
// screen wired as the scripts expect, and fills the asset registry as the editor fills
// Assets/Resources. Art, sounds and videos are blank placeholders.
using System.Collections.Generic;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Build calls RegisterAssets first and sizes the map buttons, the pause tags and the map's screen
/// range from the returned levels, so the level count set there shapes several screens here.
/// </summary>
public static class SceneBuilder
{
    /// <summary>Builds the scene, splash showing and the other screens hidden; returns its objects by name.</summary>
    public static Dictionary<string, GameObject> Build()
    {
        // Keyed by object name, and Make overwrites an existing entry, so only the last object
        // with a given name can be looked up. That is why parts such as the sound toggles carry a
        // per-screen prefix like Menu, Map, Pause or Lineup.
        var objects = new Dictionary<string, GameObject>();
        GameLevel[] levels = RegisterAssets();
        PlayerLoop.SceneName = "Main";

        // An object gets a RectTransform when its parent already has one or when it is the UI
        // root, and a plain Transform otherwise: MusicSources under Main Camera gets a Transform,
        // News under MainMenu a RectTransform.
        GameObject Make(string name, GameObject parent = null, bool active = true)
        {
            var go = parent != null && parent.transform is RectTransform || name == "UI"
                ? new GameObject(name, typeof(RectTransform))
                : new GameObject(name);
            // Activation is set before any component is added. AddComponent sends OnEnable only to
            // objects active in the hierarchy, so an object made inactive gets none during the
            // build.
            go.SetActive(active);
            if (parent != null) go.transform.parent = parent.transform;
            objects[name] = go;
            return go;
        }
        Text Label(string name, GameObject parent, bool active = true) => Make(name, parent, active).AddComponent<Text>();
        // Every screen made this way starts inactive, while objects made with plain Make, such as
        // Splash, LogIn, Video and Drag, start active.
        T Screen<T>(string name, GameObject parent) where T : Component => Make(name, parent, false).AddComponent<T>();

        GameObject cameraObject = Make("Main Camera");
        cameraObject.tag = "MainCamera";
        Camera camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<AudioListener>();
        cameraObject.AddComponent<AudioSource>();
        var music = cameraObject.AddComponent<InGameMusicController>();
        GameObject musicSources = Make("MusicSources", cameraObject);
        // Each public AudioSource field of InGameMusicController gets its own AudioSource on
        // MusicSources, with a blank clip named after the field; fields of other types are
        // skipped.
        foreach (FieldInfo field in typeof(InGameMusicController).GetFields())
        {
            if (field.FieldType != typeof(AudioSource)) continue;
            var source = musicSources.AddComponent<AudioSource>();
            // AS_TimeRunningOutPre gets a 2 s clip, AS_TimeRunningOut 3 s and every other field 4
            // s; Clip turns 3 s into 132300 samples at 44100 Hz.
            float length = field.Name == "AS_TimeRunningOutPre" ? 2f : field.Name == "AS_TimeRunningOut" ? 3f : 4f;
            source.clip = Clip(field.Name, length);
            // A source loops when its field name contains Loop or starts with AS_Tema; all others
            // play once.
            source.loop = field.Name.Contains("Loop") || field.Name.StartsWith("AS_Tema");
            source.volume = 0.4f;
            field.SetValue(music, source);
        }
        Make("VirtualCamera").AddComponent<CinemachineVirtualCamera>();
        Make("PointMap").tag = "PointMap";
        GameObject sky = Make("SkyBG");
        // MapArea and MapBackground start inactive at the scene root, so the map buttons made
        // under MapArea are not active in the hierarchy even though their own flag is on.
        GameObject mapArea = Make("MapArea", null, false);
        GameObject mapBackground = Make("MapBackground", null, false);
        var mapLevels = new List<MapLevel>();
        // One button per level, laid 20 units apart on x (0, 20, 40 for the three levels), each
        // holding its level and a hidden selection mark.
        for (int i = 0; i < levels.Length; i++)
        {
            GameObject button = Make("MapLevel" + (i + 1), mapArea);
            button.transform.localPosition = new Vector3(20f * i, 0f);
            var mapLevel = button.AddComponent<MapLevel>();
            mapLevel.level = levels[i];
            mapLevel.selectedMark = Make("Selected" + (i + 1), button, false);
            mapLevels.Add(mapLevel);
        }

        // The name UI alone gives this root a RectTransform, which every object below it then
        // inherits through Make.
        GameObject ui = Make("UI");
        var manager = ui.AddComponent<UIManager>();
        manager.SkyBG = sky;
        manager.myCamera = camera;
        // Splash is made active under an active UI, so its SplashScreen gets OnEnable as soon as
        // it is added.
        Make("Splash", ui).AddComponent<SplashScreen>();

        var menu = manager.mainScreen = Screen<MainMenuController>("MainMenu", ui);
        // Each sound toggle pair starts with the on object shown and the off object hidden; the
        // Map, Pause and Lineup screens repeat this.
        menu.soundActive = Make("MenuSoundOn", menu.gameObject);
        menu.soundInactive = Make("MenuSoundOff", menu.gameObject, false);
        menu.textNews = Label("News", menu.gameObject);
        menu.txtVersion = Label("Version", menu.gameObject);

        var map = manager.mapScreen = Screen<MapScreenController>("Map", ui);
        map.soundActive = Make("MapSoundOn", map.gameObject);
        map.soundInactive = Make("MapSoundOff", map.gameObject, false);
        map.menuScreen = menu.gameObject;
        map.levelName = Label("MapLevelName", map.gameObject);
        map.mapArea = mapArea.transform;
        map.mapAreaBackground = mapBackground;
        // With three levels this is 2, the highest mapScreenPosition given in RegisterAssets.
        map.maxScreen = levels.Length - 1;
        map.selectedScreenFirstLevel = new List<MapLevel> { mapLevels[0] };

        var hud = manager.ingameScreen = Screen<InGameController>("HUD", ui);
        hud.CameraColor = new Color(0.2f, 0.3f, 0.5f);
        hud.timer = Label("Timer", hud.gameObject);
        hud.levelName = Label("LevelName", hud.gameObject);
        hud.txtEspiritu = Make("Spirits", hud.gameObject).AddComponent<TextMeshProUGUI>();
        hud.txtPeyote = Make("PeyoteCount", hud.gameObject).AddComponent<TextMeshProUGUI>();
        hud.thePauseButton = Make("PauseButton", hud.gameObject);
        GameObject timeBar = Make("TimeBar", hud.gameObject);
        // These casts hold because every object under UI gets a RectTransform in Make; the same
        // cast on an object outside UI would throw.
        hud.timeBar = (RectTransform)timeBar.transform;
        hud.timeBar.sizeDelta = new Vector2(400f, 20f);
        hud.timeBarImage = timeBar.AddComponent<Image>();
        hud.HUDarea = (RectTransform)Make("HUDArea", hud.gameObject).transform;
        GameObject tutorialWindow = Make("TutorialWindow", hud.gameObject);
        hud.TutorialWindow = (RectTransform)tutorialWindow.transform;
        var tutorials = new RectTransform[5];
        for (int i = 0; i < tutorials.Length; i++)
        {
            tutorials[i] = (RectTransform)Make("Tutorial" + i, tutorialWindow, false).transform;
        }
        hud.Tutorial0 = tutorials[0];
        hud.Tutorial1 = tutorials[1];
        hud.Tutorial2 = tutorials[2];
        hud.Tutorial3 = tutorials[3];
        hud.Tutorial4 = tutorials[4];
        hud.GetReadyMessage = new List<Image>();
        for (int i = 1; i <= 3; i++) hud.GetReadyMessage.Add(Make("Ready" + i, hud.gameObject, false).AddComponent<Image>());

        var pause = manager.pauseScreen = Screen<InGamePauseScreen>("Pause", ui);
        pause.buttonAudioActive = Make("PauseSoundOn", pause.gameObject);
        pause.buttonAudioInactive = Make("PauseSoundOff", pause.gameObject, false);
        pause.LevelNameTag = Make("LevelTag", pause.gameObject).AddComponent<Image>();
        pause.LevelNameTagCollection = new List<Sprite>();
        // One sprite per level, so list index 0 holds LevelTag1 for Level1; the sprites carry only
        // a name.
        for (int i = 1; i <= levels.Length; i++) pause.LevelNameTagCollection.Add(new Sprite { name = "LevelTag" + i });

        var win = manager.winScreen = Screen<WinScreenController>("Win", ui);
        // Star order is spirit, earth, wisdom; like the coins below, they start hidden.
        win.Stars = new List<GameObject> { Make("StarSpirit", win.gameObject, false), Make("StarEarth", win.gameObject, false), Make("StarWisdom", win.gameObject, false) };
        win.Coins = new List<GameObject>();
        // Four coins, matching the maxCollectableObjects of 4 given to every level in
        // RegisterAssets.
        for (int i = 1; i <= 4; i++) win.Coins.Add(Make("Coin" + i, win.gameObject, false));
        win.Peyote = Make("WinPeyote", win.gameObject, false);
        win.timeText = Label("Time", win.gameObject, false);
        win.maxTimeText = Label("MaxTime", win.gameObject, false);
        win.AllButtons = new List<GameObject> { Make("NextButton", win.gameObject), Make("ReloadButton", win.gameObject), Make("MapButton", win.gameObject) };
        win.LastLevelButtons = new List<GameObject> { Make("EndButton", win.gameObject, false) };

        manager.allLevelCompleteScreen = Screen<AllLevelComplete>("AllLevelsComplete", ui);

        // The popup is not stored on UIManager; its only reference made here is the login screen's
        // popupScreenController.
        var popup = Screen<PopupScreenController>("Popup", ui);
        popup.buttonConfirm = Make("PopupConfirm", popup.gameObject);
        popup.text = Label("PopupText", popup.gameObject);
        // LogIn is made with plain Make, so unlike the screens it starts active and its controller
        // gets OnEnable at once.
        var login = Make("LogIn", ui).AddComponent<LogInScreenController>();
        login.popupScreenController = popup;

        var lineup = manager.lineupScreen = Screen<LineupController>("Lineup", ui);
        lineup.controlDeLogin = login;
        lineup.buttonAudioActive = Make("LineupSoundOn", lineup.gameObject);
        lineup.buttonAudioInactive = Make("LineupSoundOff", lineup.gameObject, false);
        lineup.txtTotalLogros = Label("TotalLogros", lineup.gameObject);
        lineup.txtTotalEspiritu = Label("TotalEspiritu", lineup.gameObject);
        lineup.txtTotalTierra = Label("TotalTierra", lineup.gameObject);
        lineup.txtTotalSabiduria = Label("TotalSabiduria", lineup.gameObject);
        lineup.LineupButtonCollection = new List<LineupBotonEscenario>();
        // Three stage buttons with IDEscenario 0, 1, 2 and unlock thresholds 3 * i, that is 0, 3
        // and 6. Each shows its locked object and hides the unlocked and selected ones.
        for (int i = 0; i < 3; i++)
        {
            string name = "Stage" + (i + 1);
            var stage = Make(name, lineup.gameObject).AddComponent<LineupBotonEscenario>();
            stage.myParent = lineup;
            stage.IDEscenario = i;
            stage.TotalLogrosParaDesbloquear = 3 * i;
            stage.objBloqueado = Make(name + "Locked", stage.gameObject);
            stage.objDesbloqueado = Make(name + "Unlocked", stage.gameObject, false);
            stage.objSeleccionado = Make(name + "Selected", stage.gameObject, false);
            stage.txtGrupoCerrado = Label(name + "Requirement", stage.objBloqueado);
            stage.txtGrupoAbierto = Label(name + "Name", stage.objDesbloqueado);
            lineup.LineupButtonCollection.Add(stage);
        }
        lineup.LineupObjectContainer = Make("LineupContainer", lineup.gameObject).transform;
        // LineupRow is a hidden row holding a LineupObjectController and its BandName label,
        // stored as LineupObject.
        GameObject row = Make("LineupRow", lineup.gameObject, false);
        row.AddComponent<LineupObjectController>().NombreGrupo = Label("BandName", row);
        lineup.LineupObject = row;
        lineup.NotificationScreen = Make("Notification", lineup.gameObject, false);
        lineup.NotifiactionScreenText = Label("NotificationText", lineup.NotificationScreen);
        lineup.NotificationScreenButtonClose = Make("NotificationClose", lineup.NotificationScreen);
        lineup.NotificationScreenLoadingAnimation = Make("NotificationLoading", lineup.NotificationScreen);
        lineup.NotificationScreenButtonAccept = Make("NotificationAccept", lineup.NotificationScreen);
        lineup.NotificationScreenButtonCancel = Make("NotificationCancel", lineup.NotificationScreen);

        var transition = manager.transitionScreen = Screen<TransitionController>("Transition", ui);
        transition.anim = transition.gameObject.AddComponent<Animator>();
        transition.anim.AddClipEvent("FadeOut", 0.5f, "Anim_FadeOutEnd");
        transition.anim.AddClipEvent("FadeIn", 0.5f, "Anim_FadeInEnd");
        transition.timeToSleep = 0.5f;

        manager.CinematicScreen = Screen<SkipCinematicScreen>("Cinematic", ui).gameObject;
        var video = manager.theVideoController = Make("Video", ui).AddComponent<VideoController>();
        video.thePlayer = Make("VideoPlayer", video.gameObject).AddComponent<VideoPlayer>();
        video._renderTexture = new RenderTexture(1920, 1080, 24);
        // Index 0 is Intro and 1 is Ending, the cinematicID values given to the first and last
        // level in RegisterAssets.
        video.CinematicCollection = new List<VideoClip> { new VideoClip("Intro", 3.0), new VideoClip("Ending", 3.0) };

        manager.objIncontrol_Dragg = Make("Drag", ui);
        manager.objIncontrol_Buttons = Make("Buttons", ui, false);
        manager.objIncontrol_StickController = Make("Stick", ui, false);

        // Made last, so StartObject is added once every other scene object and the registry are in
        // place; loadLevelName is left empty.
        var start = Make("StartObject").AddComponent<StartObject>();
        start.loadLevelName = string.Empty;
        start.uiManagerObject = ui;
        return objects;
    }

    /// <summary>
    /// Mono clip at 44100 Hz with the sample count truncated to int, so 0.5 s gives 22050 samples
    /// and 30 s gives 1323000.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>Three chained levels, a prefab for each, the character, the mixer and a few sounds.</summary>
    static GameLevel[] RegisterAssets()
    {
        Resources.Register("GeneralMixer", new AudioMixer("GeneralMixer", "Master", "FXS", "Music"));
        Resources.Register("Sounds/Click", Clip("Click", 0.3f));
        Resources.Register("Sounds/Coin", Clip("Coin", 0.5f));
        Resources.Register("Sounds/MenuTheme", Clip("MenuTheme", 30f));

        var levels = new GameLevel[3];
        // Levels chain by name. For example, i = 1 gives Level2, with lastLevel Level1, unlock
        // Level3 and maxTime 60 + 30 = 90 s. The first level has no predecessor and the last
        // unlocks nothing.
        for (int i = 0; i < levels.Length; i++)
        {
            var level = levels[i] = ScriptableObject.CreateInstance<GameLevel>();
            level.name = "GameLevel" + (i + 1);
            // Both names are LevelN, so the prefab below is registered under
            // GameLevelPrefabs/LevelN while the data goes under GameLevelData/GameLevelN.
            level.gameLevelName = level.prefabSceneName = "Level" + (i + 1);
            level.STRING_ID = (i + 1).ToString();
            level.mapScreenPosition = i;
            level.maxCollectableObjects = 4;
            level.maxTime = 60f + 30f * i;
            level.lastLevel_GameLevelName = i == 0 ? string.Empty : "Level" + i;
            level.levelToUnlock_GameLevelName = i == levels.Length - 1 ? string.Empty : "Level" + (i + 2);
            level.lightColor = new Color(1f, 1f, 0.9f);
            level.CameraBGColor = new Color(0.1f * i, 0.4f, 0.8f);
            Resources.Register("GameLevelData/" + level.name, level);

            // Prefabs are made with new GameObject rather than Make, so they are not in the
            // dictionary Build returns.
            var prefab = new GameObject(level.prefabSceneName);
            var checkpoint = new GameObject("Checkpoint") { tag = "Checkpoint" };
            checkpoint.transform.parent = prefab.transform;
            checkpoint.transform.localPosition = new Vector3(2f, 1f);
            // Only Level1's prefab gets the activator, rocks and windmill.
            if (i == 0) BuildFirstLevelObjects(prefab);
            Resources.Register("GameLevelPrefabs/" + level.prefabSceneName, prefab);
        }
        // Set after the loop: Level1 plays cinematic 0 at its start and Level3 plays cinematic 1
        // at its end.
        levels[0].playCinematic = true;
        levels[0].cinematicID = 0;
        levels[2].playCinematicAtEnd = true;
        levels[2].cinematicID = 1;

        var character = new GameObject("Character") { layer = 9 };
        character.AddComponent<Lordator>();
        character.AddComponent<Collider2D>();
        Resources.Register("Character/Character", character);
        return levels;
    }

    static void BuildFirstLevelObjects(GameObject prefab)
    {
        // Unlike Make, Child neither records the object by name nor switches to a RectTransform.
        GameObject Child(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        GameObject activator = Child("Activator", prefab);
        activator.AddComponent<Collider2D>();
        var trigger = activator.AddComponent<TriggerMovementObject>();
        trigger.anim = Child("ActivatorImage", activator).AddComponent<Animator>();
        trigger.DelayBeforeAllObjectsActivate = 0.5f;
        trigger.DelayBetweenEveryObject = 0.5f;
        trigger.objsToActive = new List<InteractiveObjectBase>();
        // By creation order, Platform1 gets orderInActivator 2, Platform2 gets 1 and Platform3
        // gets 3, while objsToActive keeps creation order; each platform starts inactive.
        int[] order = { 2, 1, 3 };
        for (int i = 0; i < order.Length; i++)
        {
            GameObject platform = Child("Platform" + (i + 1), activator);
            platform.SetActive(false);
            var interactive = platform.AddComponent<InteractiveObjectBase>();
            interactive.orderInActivator = order[i];
            trigger.objsToActive.Add(interactive);
        }

        GameObject rocks = Child("Rocks", prefab);
        rocks.AddComponent<Collider2D>();
        var tutorial = rocks.AddComponent<TutorialRocks>();
        tutorial.anim = rocks.AddComponent<Animator>();
        tutorial.TutorialID = 1;

        Child("Windmill", prefab).AddComponent<Rotate>();
    }
}
