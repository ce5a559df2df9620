using UnityEngine;

/// <summary>
/// Holds every screen of the UI object and opens and closes them for the other scripts. StartObject
/// binds it to that object through GetInstanceFromObject.
/// </summary>
public class UIManager : BaseManager<UIManager>
{
    public MainMenuController mainScreen;
    public MapScreenController mapScreen;
    public InGameController ingameScreen;
    public WinScreenController winScreen;
    public InGamePauseScreen pauseScreen;
    public LineupController lineupScreen;
    public AllLevelComplete allLevelCompleteScreen;
    public TransitionController transitionScreen;
    public VideoController theVideoController;
    public GameObject CinematicScreen;
    public GameObject SkyBG;
    public Camera myCamera;
    public GameObject objIncontrol_Dragg;
    public GameObject objIncontrol_Buttons;
    public GameObject objIncontrol_StickController;
    public bool TMPNoBackground;

    public delegate void UIManager_Transition();
    UIManager_Transition _transitionInter;
    UIManager_Transition _transitionEnd;

    public void ShowMapArea()
    {
        mapScreen.gameObject.SetActive(true);
    }

    public void ShowLineup()
    {
        lineupScreen.gameObject.SetActive(true);
    }

    /// <summary>
    /// The level timer starts here, and the button controls show again.
    /// </summary>
    public void ShowInGameScreen()
    {
        ingameScreen.gameObject.SetActive(true);
        ingameScreen.OpenScreen();
        ingameScreen.ActivateTime();
        ShowButtonControls(true);
    }

    public void CloseInGameScreen()
    {
        ingameScreen.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops time; the pause screen's CloseScreen starts it again.
    /// </summary>
    public void ShowInGamePauseScreen()
    {
        pauseScreen.gameObject.SetActive(true);
        Time.timeScale = 0f;
    }

    public void ShowWinScreenWith(int levelEvaluation, bool StarEarth, bool StarSpirit, bool StarWisdom, bool uniqueObjectObtained, float time, float maxTime, int itemsCollected, int maxItems)
    {
        ingameScreen.gameObject.SetActive(false);
        winScreen.gameObject.SetActive(true);
        winScreen.ShowWinScreenWith(levelEvaluation, StarEarth, StarSpirit, StarWisdom, uniqueObjectObtained, time, maxTime, itemsCollected, maxItems);
    }

    public void ShowAllLevelCompleteScreen()
    {
        allLevelCompleteScreen.gameObject.SetActive(true);
    }

    /// <summary>
    /// The HUD's CloseScreen only restores the camera colour, so a level just loaded keeps its HUD.
    /// </summary>
    public void CloseAllScreens()
    {
        mainScreen.CloseScreen();
        mapScreen.CloseScreen();
        ingameScreen.CloseScreen();
        winScreen.CloseScreen();
        pauseScreen.CloseScreen();
        lineupScreen.CloseScreen();
        allLevelCompleteScreen.CloseScreen();
        transitionScreen.CloseScreen();
    }

    public void ShowButtonControls(bool show)
    {
        objIncontrol_Buttons.SetActive(show);
        objIncontrol_StickController.SetActive(show);
    }

    public void SwipeVisible(bool visible)
    {
        objIncontrol_Dragg.SetActive(visible);
    }

    public void InGame_SetName(string levelName)
    {
        ingameScreen.SetLevelName(levelName);
    }

    public void InGame_CoinAcquire()
    {
        ingameScreen.CoinAcquire();
    }

    public void InGame_PeyoteAcquire()
    {
        ingameScreen.PeyoteAcquire();
    }

    public void InGame_StopTimer()
    {
        ingameScreen.StopTime();
    }

    /// <summary>
    /// TransitionController raises inter between its fades and end when the fade-in is over.
    /// </summary>
    public void Transition_Init(UIManager_Transition inter, UIManager_Transition end)
    {
        _transitionInter += inter;
        _transitionEnd += end;
        transitionScreen.gameObject.SetActive(true);
        transitionScreen.OpenScreen();
    }

    public void Transition_Inter()
    {
        if (_transitionInter != null) _transitionInter();
    }

    public void Transition_End()
    {
        if (_transitionEnd != null) _transitionEnd();
        transitionScreen.gameObject.SetActive(false);
    }

    public void Unsuscribe_TransitionInter(UIManager_Transition inter)
    {
        _transitionInter -= inter;
    }

    public void Unsuscribe_TransitionEnd(UIManager_Transition end)
    {
        _transitionEnd -= end;
    }
}
