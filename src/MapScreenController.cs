/*
 * Map screen that pages a map horizontally between screen indices 0 and maxScreen and launches the
 * selected level. Each page step shifts mapArea by spaceToMove along x, animated over timeToMove
 * seconds by AnimateMove; the _moving flag blocks new steps until the running animation ends.
 * SetMapPosition jumps straight to a page without animating, and CloseScreen hides the map objects
 * that OnEnable shows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DalnoRel.Constants;

public class MapScreenController : ScreenController
{
    public GameObject soundActive;
    public GameObject soundInactive;
    public GameObject menuScreen;
    public Text levelName;
    public Transform mapArea;
    public GameObject mapAreaBackground;
    public float maxScreen = 5f;
    public List<MapLevel> selectedScreenFirstLevel;
    public float spaceToMove = 20f;
    public float timeToMove = 0.5f;
    /// <summary>
    /// Page index kept as a float; the bounds checks compare it with ==, so paging stops at the
    /// ends only while it holds whole numbers.
    /// </summary>
    private float currentScreen;
    private bool _moving;

    public void OnEnable()
    {
        mapArea.gameObject.SetActive(true);
        mapAreaBackground.SetActive(true);
        if (BaseManager<SoundManager>.GetInstance().isSoundMute)
        {
            soundActive.SetActive(false);
            soundInactive.SetActive(true);
        }
        else
        {
            soundActive.SetActive(true);
            soundInactive.SetActive(false);
        }
    }

    public override void CloseScreen()
    {
        mapArea.gameObject.SetActive(false);
        mapAreaBackground.SetActive(false);
        gameObject.SetActive(false);
    }

    public void PlaySelectedLevel()
    {
        BaseManager<LevelGameManager>.GetInstance().PlaySelectedLevel();
        // Analytics are submitted once PlaySelectedLevel has set the level.
        BaseManager<LevelGameManager>.GetInstance().SubmitAnalyticData(AnalyticType.StartLevel, System.String.Empty);
        // Switches the in-level input from drag control to the button and stick controls.
        BaseManager<UIManager>.GetInstance().objIncontrol_Dragg.SetActive(false);
        BaseManager<UIManager>.GetInstance().objIncontrol_Buttons.SetActive(true);
        BaseManager<UIManager>.GetInstance().objIncontrol_StickController.SetActive(true);

        CloseScreen();
    }

    public void BackToMenu()
    {
        menuScreen.SetActive(true);
        CloseScreen();
    }

    public void MuteAudio()
    {
        bool newState = !BaseManager<SoundManager>.GetInstance().isSoundMute;
        if (newState == false)
        {
            soundActive.SetActive(true);
            soundInactive.SetActive(false);
            BaseManager<SoundManager>.GetInstance().Mute(false);
        }
        else
        {
            soundActive.SetActive(false);
            soundInactive.SetActive(true);
            BaseManager<SoundManager>.GetInstance().Mute(true);
        }
    }

    IEnumerator AnimateMove(Vector3 origin, Vector3 target, float duration)
    {
        float journey = 0f;
        while (journey <= duration)
        {
            journey = journey + Time.deltaTime;
            // Clamping makes the last frame, where journey passes duration, land exactly on
            // target.
            float percent = Mathf.Clamp01(journey / duration);
            mapArea.position = Vector3.Lerp(origin, target, percent);
            yield return null;
        }
        // Cleared only after the loop, so another step can start only once the map has reached its
        // target.
        _moving = false;
    }

    public void MoveLastWorld()
    {
        // Going back moves the map right (x increases), the opposite direction to MoveNextWordl.
        if (currentScreen == 0f || _moving) return;
        currentScreen--;

        Vector3 t = mapArea.position;
        t.x += spaceToMove;

        _moving = true;
        StartCoroutine(AnimateMove(mapArea.position, t, timeToMove));
    }

    public void MoveNextWordl()
    {
        if (currentScreen == maxScreen || _moving) return;
        currentScreen++;

        Vector3 t = mapArea.position;
        t.x -= spaceToMove;

        _moving = true;
        StartCoroutine(AnimateMove(mapArea.position, t, timeToMove));
    }

    public void SetMapPosition(float _desiredScreen = 0f)
    {
        currentScreen = _desiredScreen;
        Vector3 t = mapArea.position;

        // Absolute position, not relative: with spaceToMove 20, screen 2 puts mapArea at x = -40
        // and screen 0 at x = 0.
        t.x = _desiredScreen * spaceToMove * -1f;

        mapArea.position = t;
    }
}
