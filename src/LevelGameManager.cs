/*
 * Runs one gameplay level from map selection to its result. A chosen GameLevel asset is looked up
 * among those loaded from Resources and may be preceded by a cinematic. It is then copied with
 * Instantiate, so changes made during the run stay off the stored asset, and its prefab and the
 * character are spawned at the checkpoint. During play, AddItem, StopTimer and CharacterIsKilled
 * update the run copy and the session analytics, and a death reloads the level behind a UI
 * transition. EvaluateLevel scores up to three stars, merges the results into the stored asset,
 * unlocks the next level and records its name so LoadNextLevel can start it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Cinemachine;

using DalnoRel.Constants;

public class LevelGameManager : BaseManager<LevelGameManager>
{
    Scene _actualScene;

    /// <summary>
    /// Holds the GameLevel passed to SelectLevel while on the map, and the runtime copy made by
    /// LoadSelectedLevel once a level is playing.
    /// </summary>
    GameLevel _actualGameLevel;
    public GameLevel ActualGameLevel { get { return _actualGameLevel; } }

    InGameMusicController _myMusicController;
    public InGameMusicController MyMusicController { get { return _myMusicController; } set { _myMusicController = value; } }

    /// <summary>
    /// Root of the spawned level prefab; it is destroyed on reload, on scene change and on return
    /// to the map or menu.
    /// </summary>
    GameObject _prefabSceneObject;

    /// <summary>
    /// endTimer is set from Time.time by StopTimer and CharacterIsKilled, and timer is set from
    /// outside through the Timer property; the run length is endTimer minus timer.
    /// </summary>
    float timer;
    float endTimer;

    CinemachineVirtualCamera _camera;

    Lordator _actualCharacter;

    Dictionary<string, GameLevel> _dicGameLevels;
    public float Timer { set { timer = value; } }

    List<GameLevel> _lstUnlockedLevels;
    List<MapLevel> _lstMapLevels;

    /// <summary>
    /// Every subscriber is called from SelectLevel before the new selection is marked, so
    /// previously highlighted map levels can clear themselves.
    /// </summary>
    public delegate void LevelManager_Unselect();
    LevelManager_Unselect _unselect;

    GameObject map;
    /// <summary>
    /// Found by tag in Init; the camera follows it when returning to the map or the menu.
    /// </summary>
    GameObject pointMap;

    /// <summary>
    /// Set in ShowWinScreen from levelToUnlock_GameLevelName, so it holds a gameLevelName rather
    /// than a prefab name, which is why ELoadNextLevel passes isGameLevelName as true.
    /// </summary>
    string _nextPrefabLevelName;

    public string NextPrefabLevelName { get { return _nextPrefabLevelName; } }

    //ANALYTICS
    private int a_DeathCounter; //Analytics Death PER session 
    private float a_SecondsSpentInSession; //Analytics Total Time Spent Per Session

    /// <summary>
    /// Loads every GameLevel asset, refreshes each one from saved data under persistentDataPath,
    /// indexes them by asset name, and silences any music controller found on the main camera.
    /// </summary>
    public void Init()
    {
        GameLevel[] _arrAllGameLevelData = Resources.LoadAll<GameLevel>("GameLevelData");

        foreach (GameLevel _level in _arrAllGameLevelData)
        {
            _level.Load(Application.persistentDataPath);

        }

        //fill dictionary
        _dicGameLevels = new Dictionary<string, GameLevel>();

        _lstUnlockedLevels = new List<GameLevel>();

        _lstMapLevels = new List<MapLevel>();

        foreach (GameLevel _level in _arrAllGameLevelData)
        {
            // Dictionary.Add throws if two assets share the same name.
            _dicGameLevels.Add(_level.name, _level);
        }

        pointMap = GameObject.FindWithTag("PointMap");

        // GetComponent returns null when the main camera has no such controller; every later use
        // checks for null first.
        _myMusicController = Camera.main.GetComponent<InGameMusicController>();

        if (_myMusicController != null)
        {
            _myMusicController.StopAll();
        }
    }

    /// <summary>
    /// Does nothing in the scene named Main; elsewhere an empty levelName clears the current level
    /// and any other name is loaded as a prefab name.
    /// </summary>
    public override void Begin(string levelName)
    {
        _actualScene = SceneManager.GetActiveScene();

        if (_actualScene.name != "Main")
        {
            if (string.IsNullOrEmpty(levelName))
            {
                _actualGameLevel = null;
            }
            else
            {
                LoadLevelName(levelName);
            }
        }
    }

    public void resetAnalyticDataForSession()
    {
        a_DeathCounter = 0;
        a_SecondsSpentInSession = 0.0f;
    }

    /// <summary>
    /// Adds the rounded run time (endTimer - timer) to the session total, e.g. 12.4 s plus 30.6 s
    /// gives 12 + 31 = 43; StopTimer or a death must set endTimer first or the span is stale.
    /// </summary>
    public void updateAnalyticDataForSession(bool addDeath)
    {
        if (addDeath) a_DeathCounter++;

        a_SecondsSpentInSession = a_SecondsSpentInSession + Mathf.Round(endTimer - timer);

    }

    /// <summary>
    /// Builds a payload of session time, deaths and the three star flags, keyed by the level's
    /// STRING_ID, before looking at the type, so _actualGameLevel must be set for every call. Only
    /// FailLevel and WinLevel send the payload; StartLevel resets the counters and sends just a
    /// level name.
    /// </summary>
    public void SubmitAnalyticData(AnalyticType _analyticType, string levelName = "")
    {
        var ad = new Dictionary<string, object> {
                                     { "Total Seconds Playing Level " + _actualGameLevel.STRING_ID, a_SecondsSpentInSession             },
                                     { "Total Death Playing Level " + _actualGameLevel.STRING_ID, a_DeathCounter             },
                                     { "SpiritAchieved " + _actualGameLevel.STRING_ID, _actualGameLevel.Star_Spirit}
                                            ,{ "EarthAchieved " + _actualGameLevel.STRING_ID, _actualGameLevel.Star_Earth}
                                            ,{"WisdomAchieved " + _actualGameLevel.STRING_ID, _actualGameLevel.Star_Wisdom}                                   
        };

        switch (_analyticType)
        {
            case AnalyticType.StartLevel:
                resetAnalyticDataForSession();

                // With no name given, the current level's prefab name is reported instead.
                if (levelName == string.Empty)
                {
                    levelName = _actualGameLevel.prefabSceneName;
                }

                UnityEngine.Analytics.AnalyticsEvent.LevelStart(levelName);

                break;
            case AnalyticType.FailLevel:
                UnityEngine.Analytics.AnalyticsEvent.LevelFail("FAIL_LEVEL_DATA", ad);
                break;
            case AnalyticType.WinLevel:
                UnityEngine.Analytics.AnalyticsEvent.LevelComplete("WIN_LEVEL_DATA", ad);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Subscribers are combined into one multicast delegate; removing one that was never added
    /// leaves it unchanged.
    /// </summary>
    public void AddToListenerEvent_Unselect(LevelManager_Unselect unselect)
    {
        _unselect += unselect;
    }

    public void RemoveFromListenerEvent_Unselect(LevelManager_Unselect unselect)
    {
        _unselect -= unselect;
    }

    public void SelectLevel(MapLevel level, GameLevel selected)
    {
        if (_unselect != null) _unselect();

        _actualGameLevel = selected;
        level.SelectLevel(true);
    }

    /// <summary>
    /// With nothing selected it logs an error, resets the map position, selects the first level of
    /// the first map screen and loads that one. Either way all UI screens close afterwards, even
    /// when LoadLevelName stopped early.
    /// </summary>
    public void PlaySelectedLevel()
    {
        if (_actualGameLevel != null)
        {
            LoadLevelName(_actualGameLevel.prefabSceneName);
        }
        else
        {
            Debug.LogError("Solsafen: Level selection error.");
            BaseManager<UIManager>.GetInstance().mapScreen.SetMapPosition(0.0f);
            MapLevel level = BaseManager<UIManager>.GetInstance().mapScreen.selectedScreenFirstLevel[0];

            SelectLevel(level, level.level);

            LoadLevelName(_actualGameLevel.prefabSceneName);
        }


        BaseManager<UIManager>.GetInstance().CloseAllScreens();
    }

    GameLevel selectedLevelToLoad;

    /// <summary>
    /// Finds the asset by gameLevelName when isGameLevelName is true, otherwise by prefabSceneName.
    /// A locked or missing level logs an error and stops with the sky background still hidden. A
    /// found level loads at once when reloading or when it has no cinematic, and otherwise after
    /// its cinematic ends; ReloadActualLevel passes reloadingLevel, so a death never replays the
    /// intro.
    /// </summary>
    public void LoadLevelName(string levelNamePrefab, bool isGameLevelName = false, bool reloadingLevel = false)
    {
        // Hidden here and turned back on by LoadSelectedLevel once the level is spawned.
        BaseManager<UIManager>.GetInstance().SkyBG.SetActive(false);
        selectedLevelToLoad = null;

        GameLevel[] _arrAllGameLevelData = Resources.LoadAll<GameLevel>("GameLevelData");



        //Encuentra el nivel en la lista de niveles 
        foreach (GameLevel _level in _arrAllGameLevelData)
        {

            if (isGameLevelName)
            {

                if (_level.gameLevelName == levelNamePrefab)
                {
                    if (_level.isLevelLocked)
                    {
                        Debug.LogError("LoadLevelName isGameLevelName : LevelLocked");
                        return;
                    }
                    selectedLevelToLoad = _level;
                    break;
                }
            }
            else
            {
                if (_level.prefabSceneName == levelNamePrefab)
                {
                    if (_level.isLevelLocked)
                    {
                        Debug.LogError("LoadLevelName isGameLevelName(false) : LevelLocked");
                        return;
                    }
                    selectedLevelToLoad = _level;
                    break;
                }
            }

        }

        if (selectedLevelToLoad == null)
        {
            Debug.LogError("Level NOT Found");
            return;
        }
        // Shows whichever kind of name was passed in, prefab name or game level name.
        BaseManager<UIManager>.GetInstance().InGame_SetName(levelNamePrefab);


        if(reloadingLevel  || !selectedLevelToLoad.playCinematic)
        {
            LoadSelectedLevel();
        }
        else if(selectedLevelToLoad.playCinematic)
        {
            BaseManager<UIManager>.GetInstance().theVideoController.PlayCinematic(selectedLevelToLoad.cinematicID);
            // The coroutine is started by its string name, so renaming WaitForCinematicEnd would
            // silently stop the level from loading.
            StartCoroutine("WaitForCinematicEnd");

        }
    }

    /// <summary>
    /// Starts polling after 0.05 s, then checks once per physics step until the video controller
    /// stops playing, then loads the level and hides the cinematic screen.
    /// </summary>
    IEnumerator WaitForCinematicEnd()
    {
        yield return new WaitForSeconds(.05f);

        while(true)
        {
            if (!BaseManager<UIManager>.GetInstance().theVideoController.PlayingCinematic)
            {
                LoadSelectedLevel();
                BaseManager<UIManager>.GetInstance().CinematicScreen.SetActive(false);
                break;
            }

            yield return new WaitForFixedUpdate();
        }
    }


    /// <summary>
    /// Reads the asset's saved data, plays a fresh copy of it, marks the asset unlocked and saves
    /// it, then spawns the prefab at (0, 20, 0), applies the ambient light and camera color,
    /// restarts the ambient music, places the character and shows the in-game screen.
    /// </summary>
    void LoadSelectedLevel()
    {
        if(selectedLevelToLoad == null)
        {
            Debug.LogError(">>> NO HAY NIVEL !!");
            return;
        }

        BaseManager<UIManager>.GetInstance().ingameScreen.ResetTimeBar();


        GameLevel _levelDataFromManager = selectedLevelToLoad;

        _levelDataFromManager.Load(Application.persistentDataPath);

        // The copy takes Reset and all in-run changes such as coins and stars; the asset changes
        // only when SaveActualGameLevel merges them back.
        _actualGameLevel = Instantiate(_levelDataFromManager);

        _actualGameLevel.Reset();

        _levelDataFromManager.isLevelLocked = false;
        // Matches assets by _actualGameLevel.gameLevelName, so it must run after the copy above is
        // assigned.
        SaveLockedStatus();

        if (_actualGameLevel != null)
        {
            BaseManager<UIManager>.GetInstance().SkyBG.SetActive(true);

            // A prefab must exist at GameLevelPrefabs/ followed by the level's prefabSceneName.
            GameObject _levelGo = Resources.Load<GameObject>("GameLevelPrefabs/" + _actualGameLevel.prefabSceneName);

            _prefabSceneObject = Instantiate(_levelGo, new Vector3(0f, 20f, 0f), Quaternion.identity);

            RenderSettings.ambientLight = _actualGameLevel.lightColor;
            // Started by string name; the camera color is applied one physics step later.
            StartCoroutine("changeBGColor");

            if (_myMusicController != null)
            {
                _myMusicController.StopAll();
                _myMusicController.StartAmbient(true);
            }

            // Runs after the prefab is spawned so the Checkpoint tag inside the new level can be
            // found.
            SetCharacter();

        }
        else
        {
            Debug.LogError("Solsafen: The Gamelevel prefab not found. LevelGameManagerzz");

            return;
        }

        BaseManager<UIManager>.GetInstance().ShowInGameScreen(); //Se contempla mostrar ingame.
    }

    IEnumerator changeBGColor()
    {
        yield return new WaitForFixedUpdate();
        BaseManager<UIManager>.GetInstance().myCamera.backgroundColor = _actualGameLevel.CameraBGColor;
    }

    /// <summary>
    /// Reuses any Lordator already in the scene, otherwise spawns Character/Character from
    /// Resources, moves it to the first object tagged Checkpoint and has the virtual camera follow
    /// it. The scene needs a CinemachineVirtualCamera, since the last line uses it unchecked.
    /// </summary>
    void SetCharacter()
    {
        _camera = FindObjectOfType<CinemachineVirtualCamera>();
        _actualCharacter = FindObjectOfType<Lordator>();

        // While a transition covers the screen, its end turns movement on.
        Lordator.allowMovement = !BaseManager<UIManager>.GetInstance().transitionScreen.gameObject.activeSelf;

        if (_actualCharacter == null)
        {
            Lordator _characterGo = Resources.Load<Lordator>("Character/Character");
            _actualCharacter = Instantiate(_characterGo);
        }

        GameObject _checkPoint = GameObject.FindWithTag("Checkpoint");

        if (_checkPoint != null)
        {
            _actualCharacter.transform.position = _checkPoint.transform.position;
        }
        else
        {
            Debug.LogError("Solsafen: LevelGameManager, no checkpoint found");
        }

        _camera.Follow = _actualCharacter.transform;
    }

    /// <summary>
    /// Marks the first asset whose gameLevelName matches the current level as unlocked and writes
    /// it to disk.
    /// </summary>
    public void SaveLockedStatus()
    {
        GameLevel[] _arrAllGameLevelData = Resources.LoadAll<GameLevel>("GameLevelData");

        for (int i = 0; i < _arrAllGameLevelData.Length; i++)
        {
            if (_arrAllGameLevelData[i].gameLevelName == _actualGameLevel.gameLevelName)
            {
                _arrAllGameLevelData[i].isLevelLocked = false;

                _arrAllGameLevelData[i].SaveData(Application.persistentDataPath);

                break;
            }
        }
    }

    /// <summary>
    /// Merges the run copy into the stored asset only while that asset lacks at least one of its
    /// three stars; in every case it then clears the selection flag, saves, and marks the next
    /// level both selected and unlocked. Example: stored time 40 with 3 of 5 coins, and a run of 35
    /// with 6 coins, gives a stored time of 35 and 5 coins after the cap.
    /// </summary>
    public void SaveActualGameLevel()
    {
        GameLevel[] _arrAllGameLevelData = Resources.LoadAll<GameLevel>("GameLevelData");
        string _nextLevelToPrefab = string.Empty;

        for (int i = 0; i < _arrAllGameLevelData.Length; i++)
        {
            if (_arrAllGameLevelData[i].gameLevelName == _actualGameLevel.gameLevelName)
            {
                if (!_arrAllGameLevelData[i].Star_Earth
                    || !_arrAllGameLevelData[i].Star_Spirit
                    || !_arrAllGameLevelData[i].Star_Wisdom)
                {
                    // Time keeps the lower value, while coins and evaluation keep the higher one.
                    if (_actualGameLevel.actualTime < _arrAllGameLevelData[i].actualTime)
                    {
                        _arrAllGameLevelData[i].actualTime = _actualGameLevel.actualTime;
                    }

                    if (_actualGameLevel.collectedObjects > _arrAllGameLevelData[i].collectedObjects)
                    {
                        _arrAllGameLevelData[i].collectedObjects = _actualGameLevel.collectedObjects;
                    }
                    if (_arrAllGameLevelData[i].collectedObjects > _arrAllGameLevelData[i].maxCollectableObjects)
                    {
                        _arrAllGameLevelData[i].collectedObjects = _arrAllGameLevelData[i].maxCollectableObjects;
                    }

                    if (_actualGameLevel.LevelEvaluation > _arrAllGameLevelData[i].LevelEvaluation)
                    {
                        _arrAllGameLevelData[i].LevelEvaluation = _actualGameLevel.LevelEvaluation;
                    }

                    // Star flags and isComplete are overwritten from the run copy rather than
                    // combined with the stored ones.
                    _arrAllGameLevelData[i].Star_Earth = _actualGameLevel.Star_Earth;
                    _arrAllGameLevelData[i].Star_Spirit = _actualGameLevel.Star_Spirit;
                    _arrAllGameLevelData[i].Star_Wisdom = _actualGameLevel.Star_Wisdom;

                    _arrAllGameLevelData[i].isComplete = _actualGameLevel.isComplete;

                    if (_actualGameLevel.uniqueObjectObtained)
                    {
                        _arrAllGameLevelData[i].uniqueObjectObtained = _actualGameLevel.uniqueObjectObtained;
                    }
                }

                // An empty name makes the method return before the unlocking pass below.
                _nextLevelToPrefab = _actualGameLevel.levelToUnlock_GameLevelName;

                _actualGameLevel.isLevelSelected = false;
                _arrAllGameLevelData[i].isLevelSelected = _actualGameLevel.isLevelSelected;

                _arrAllGameLevelData[i].SaveData(Application.persistentDataPath);

                break;
            }
        }

        if (string.IsNullOrEmpty(_nextLevelToPrefab))
        {
            return;
        }

        for (int i = 0; i < _arrAllGameLevelData.Length; i++)
        {
            if (_arrAllGameLevelData[i].gameLevelName == _nextLevelToPrefab)
            {
                _arrAllGameLevelData[i].isLevelSelected = true;
                _arrAllGameLevelData[i].isLevelLocked = false;

                _arrAllGameLevelData[i].SaveData(Application.persistentDataPath);

                break;
            }
        }
    }

    /// <summary>
    /// Destroys the current prefab and character right away, then loads the next level at the end
    /// of the frame.
    /// </summary>
    public void LoadNextLevel()
    {
        ClearInstances();

        StartCoroutine(ELoadNextLevel());
    }

    /// <summary>
    /// Needs a live character, because .gameObject is read without a null check.
    /// </summary>
    public void ClearInstances()
    {
        Destroy(_prefabSceneObject);

        Destroy(_actualCharacter.gameObject);
    }

    /// <summary>
    /// Destroy takes effect only after the current frame, so waiting keeps SetCharacter's search
    /// from finding the old character.
    /// </summary>
    IEnumerator ELoadNextLevel()
    {
        yield return new WaitForEndOfFrame();

        // An empty name is only logged; the load is still attempted.
        if (_nextPrefabLevelName == string.Empty)
        {
            Debug.LogError(">>>> El nombre del siguiente nivel es NULO");
        }

        // The StartLevel payload is built from the level that just ended, because the new copy
        // does not exist yet.
        SubmitAnalyticData(AnalyticType.StartLevel, _nextPrefabLevelName);

        LoadLevelName(_nextPrefabLevelName, true);
    }

    public void ReloadActualLevel()
    {
        StartCoroutine(EReloadActualLevel());
    }

    /// <summary>
    /// Stops the music, removes the spawned objects, waits one frame for them to be gone, and
    /// reloads by prefab name with reloadingLevel set, which skips the cinematic.
    /// </summary>
    IEnumerator EReloadActualLevel()
    {
        if (_myMusicController != null)
        {
            _myMusicController.StopAll();
        }

        Destroy(_prefabSceneObject);
        Destroy(_actualCharacter.gameObject);

        yield return new WaitForEndOfFrame();

        LoadLevelName(_actualGameLevel.prefabSceneName, false, true);//Aquí se puede decir que no se video.
    }

    /// <summary>
    /// Loads sceneName as a prefab name through LoadLevelName after clearing music, screens and
    /// spawned objects; unlike the reload path, it does not wait a frame.
    /// </summary>
    public void ChangeSceneTo(string sceneName)
    {
        if (_myMusicController != null)
        {
            _myMusicController.StopAll();
        }
        BaseManager<UIManager>.GetInstance().CloseAllScreens();
        Destroy(_prefabSceneObject);
        Destroy(_actualCharacter.gameObject);

        LoadLevelName(sceneName);
    }

    /// <summary>
    /// Records the end time, counts a death, and starts a UI transition whose midpoint reloads the
    /// level and whose end gives movement back.
    /// </summary>
    public void CharacterIsKilled()
    {
        Debug.Log("Solsafen: Die");

        endTimer = Time.time;
        updateAnalyticDataForSession(true);

        if (_myMusicController != null)
        {
            _myMusicController.StopAll();
        }

        BaseManager<UIManager>.GetInstance().Transition_Init(HandleTransitionWindowInter, HandleTransitionWindowEnd);
    }


    /// <summary>
    /// Runs while the transition covers the screen. It unsubscribes itself so that a later
    /// transition does not reload the level again.
    /// </summary>
    private void HandleTransitionWindowInter()
    {
        BaseManager<UIManager>.GetInstance().ingameScreen.ResetTimeBar();
        ReloadActualLevel();
        BaseManager<UIManager>.GetInstance().InGame_StopTimer();
        Lordator.allowMovement = false;
        BaseManager<UIManager>.GetInstance().Unsuscribe_TransitionInter(HandleTransitionWindowInter);
    }

    private void HandleTransitionWindowEnd()
    {
        Lordator.allowMovement = true;
        BaseManager<UIManager>.GetInstance().Unsuscribe_TransitionEnd(HandleTransitionWindowEnd);
    }

    /// <summary>
    /// Changes only the run copy; item types other than these two are ignored.
    /// </summary>
    public void AddItem(EItemType eItem)
    {
        switch (eItem)
        {
            case EItemType.Coin:
                _actualGameLevel.collectedObjects++;
                BaseManager<UIManager>.GetInstance().InGame_CoinAcquire();
                break;
            case EItemType.Unique:
                _actualGameLevel.uniqueObjectObtained = true;
                BaseManager<UIManager>.GetInstance().InGame_PeyoteAcquire();
                break;
        }
    }

    public void ReturnToMenu()
    {
        StartCoroutine(EReturnToMenu());
    }

    /// <summary>
    /// Shows the map, parks the camera on pointMap at the origin, then destroys the character, the
    /// level prefab and the screens one frame apart before going back to the menu.
    /// </summary>
    IEnumerator EReturnToMenu()
    {
        BaseManager<UIManager>.GetInstance().mapScreen.mapArea.gameObject.SetActive(true);
        BaseManager<UIManager>.GetInstance().mapScreen.mapAreaBackground.SetActive(true);
        pointMap.transform.position = new Vector3(0.0f, 0.0f);
        _camera.Follow = pointMap.transform;

        yield return new WaitForEndOfFrame();

        Destroy(_actualCharacter.gameObject);

        yield return new WaitForEndOfFrame();

        Destroy(_prefabSceneObject);

        yield return new WaitForEndOfFrame();

        BaseManager<UIManager>.GetInstance().CloseAllScreens();

        BaseManager<UIManager>.GetInstance().mapScreen.BackToMenu();
    }

    public void ReturnToMap()
    {
        StartCoroutine(EReturnToMap());
    }

    /// <summary>
    /// Same teardown as EReturnToMenu, but it tolerates a missing character and ends on the map
    /// area.
    /// </summary>
    IEnumerator EReturnToMap()
    {
        BaseManager<UIManager>.GetInstance().mapScreen.mapArea.gameObject.SetActive(true);
        BaseManager<UIManager>.GetInstance().mapScreen.mapAreaBackground.SetActive(true);
        pointMap.transform.position = new Vector3(0.0f, 0.0f);
        _camera.Follow = pointMap.transform;
       
        yield return new WaitForEndOfFrame();
        
        if(_actualCharacter != null)
        {
            Destroy(_actualCharacter.gameObject);
        }

        yield return new WaitForEndOfFrame();
        
        Destroy(_prefabSceneObject);

        yield return new WaitForEndOfFrame();
        
        BaseManager<UIManager>.GetInstance().CloseAllScreens();

        BaseManager<UIManager>.GetInstance().ShowMapArea();
    }

    /// <summary>
    /// Must run before EvaluateLevel, which computes the run time as endTimer minus timer.
    /// </summary>
    public void StopTimer()
    {
        BaseManager<UIManager>.GetInstance().InGame_StopTimer();
        endTimer = Time.time;
    }

    /// <summary>
    /// Example: unique object taken, 4 of 5 coins, 58.6 s against a maxTime of 60 gives a rounded
    /// 59, so Earth and Wisdom are earned and the result is 2. Stars are only ever set here, never
    /// cleared. The return value is this run's score, while LevelEvaluation keeps the best.
    /// </summary>
    public int EvaluateLevel(bool saveLevel = true)
    {
        updateAnalyticDataForSession(false);

        if (MyMusicController != null)
            MyMusicController.StopAll();

        _actualGameLevel.actualTime = endTimer - timer;
        // Mathf.Round goes to the nearest whole second, so 60.4 s counts as 60 and still meets a
        // maxTime of 60.
        _actualGameLevel.actualTime = Mathf.Round(_actualGameLevel.actualTime);
        _actualGameLevel.isComplete = true;

        int evaluation = 0;

        if (_actualGameLevel.uniqueObjectObtained)
        {
            evaluation++;
            _actualGameLevel.Star_Earth = true;
        }

        if (_actualGameLevel.collectedObjects == _actualGameLevel.maxCollectableObjects)
        {
            evaluation++;
            _actualGameLevel.Star_Spirit = true;
        }

        if (_actualGameLevel.actualTime <= _actualGameLevel.maxTime)
        {
            evaluation++;
            _actualGameLevel.Star_Wisdom = true;
        }

        // Sent after the stars are set, so the payload reports this run's flags.
        SubmitAnalyticData(AnalyticType.WinLevel);

        if (evaluation > _actualGameLevel.LevelEvaluation)
        {
            _actualGameLevel.LevelEvaluation = evaluation;
        }

        if (saveLevel)
        {
            SaveActualGameLevel();
        }

        // The win screen appears either after the end cinematic or at once.
        if(_actualGameLevel.playCinematicAtEnd)
        {
            BaseManager<UIManager>.GetInstance().theVideoController.PlayCinematic(_actualGameLevel.cinematicID);
            StartCoroutine("WaitForCinematicEnd2");
        }
        else
        {
            ShowWinScreen();

        }

        return evaluation;
    }

    /// <summary>
    /// Same polling as WaitForCinematicEnd, but it ends on the win screen.
    /// </summary>
    IEnumerator WaitForCinematicEnd2()
    {
        yield return new WaitForSeconds(.05f);

        while (true)
        {
            if (!BaseManager<UIManager>.GetInstance().theVideoController.PlayingCinematic)
            {
                ShowWinScreen();
                BaseManager<UIManager>.GetInstance().CinematicScreen.SetActive(false);
                break;
            }

            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Stores the next level's gameLevelName for LoadNextLevel, shows the results and freezes
    /// character movement.
    /// </summary>
    void ShowWinScreen()
    {
        _nextPrefabLevelName = _actualGameLevel.levelToUnlock_GameLevelName;

        BaseManager<UIManager>.GetInstance().ShowWinScreenWith(_actualGameLevel.LevelEvaluation,
                                                _actualGameLevel.Star_Earth,
                                                _actualGameLevel.Star_Spirit,
                                                _actualGameLevel.Star_Wisdom,
                                                (_actualGameLevel.uniqueObjectObtained),
                                                _actualGameLevel.actualTime,
                                                _actualGameLevel.maxTime,
                                                _actualGameLevel.collectedObjects,
                                                _actualGameLevel.maxCollectableObjects);

        Lordator.allowMovement = false;
    }
}
