/*
 * Win screen that shows a finished level's stars, collected coins, unique object and times, and
 * sends the player back to the map, into a reload, or onward. ShowWinScreenWith only switches
 * elements on, so CloseScreen must switch them all off before the screen is shown again. Whether a
 * next level exists, judged by an empty NextPrefabLevelName, decides both which button set is
 * visible and what LoadNextLevel does.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class WinScreenController : ScreenController
{
    public List<GameObject> Stars;
    public List<GameObject> Coins;
    public GameObject Peyote;
    public Text timeText;
    public Text maxTimeText;
    public List<GameObject> AllButtons;
    public List<GameObject> LastLevelButtons;

    public void ReturnToMap()
    {
        // The music controller may be absent, so menu music is restarted only when it exists.
        if (BaseManager<LevelGameManager>.GetInstance().MyMusicController != null)
        {
            BaseManager<LevelGameManager>.GetInstance().MyMusicController.StopAll();
            BaseManager<LevelGameManager>.GetInstance().MyMusicController.StartMenuMusicLoop(1);
        }

        BaseManager<LevelGameManager>.GetInstance().ReturnToMap();
    }

    public void ReloadLevel()
    {
        BaseManager<LevelGameManager>.GetInstance().ReloadActualLevel();
        BaseManager<UIManager>.GetInstance().CloseAllScreens();
    }

    public void LoadNextLevel()
    {
        // With no next level, the current instances are cleared and the all-levels-complete screen
        // is shown instead.
        if (BaseManager<LevelGameManager>.GetInstance().NextPrefabLevelName == string.Empty )
        {
            BaseManager<LevelGameManager>.GetInstance().ClearInstances();
            BaseManager<UIManager>.GetInstance().ShowAllLevelCompleteScreen();

        }
        else
        {
            BaseManager<LevelGameManager>.GetInstance().LoadNextLevel();
            BaseManager<UIManager>.GetInstance().CloseAllScreens();
        }
    }

    public void ShowWinScreenWith(int levelEvaluation, bool StarEarth, bool StarSpirit, bool StarWisdom, bool uniqueObjectObtained, float time, float maxTime, int itemsCollected,int maxItems)
    {
        bool hasNextLevel = true;
        if(BaseManager<LevelGameManager>.GetInstance().NextPrefabLevelName == string.Empty)
        {
            hasNextLevel = false; 
        }
        for (int i = 0; i < AllButtons.Count; i++)
        {
            AllButtons[i].SetActive(hasNextLevel);
        }
        for(int i = 0; i < LastLevelButtons.Count; i++)
        {
            LastLevelButtons[i].SetActive(!hasNextLevel);
        }

        // The Stars list order is spirit, earth, wisdom, which differs from the parameter order.
        Stars[0].SetActive(StarSpirit);
        Stars[1].SetActive(StarEarth);
        Stars[2].SetActive(StarWisdom);
        // itemsCollected must not exceed Coins.Count, or the indexing throws; coins are switched
        // on from index 0, so 3 shows the first three.
        for (int i = 0; i < itemsCollected; i++)
        {
            Coins[i].SetActive(true);
        }
        if (uniqueObjectObtained)
        {
            Peyote.SetActive(true);
        }

        timeText.gameObject.SetActive(true);
        maxTimeText.gameObject.SetActive(true);
        TimeSpan t = TimeSpan.FromSeconds(time);
        // The format uses only arguments 1 and 2, minutes and seconds: 125.7 seconds shows as
        // 02:05, and because hours are dropped, 3725 seconds also shows as 02:05.
        string answer = string.Format("{1:D2}:{2:D2}",
                t.Hours,
                t.Minutes,
                t.Seconds,
                t.Milliseconds);
        timeText.text = answer;

        t = TimeSpan.FromSeconds(maxTime);
        answer = string.Format("{1:D2}:{2:D2}",
                t.Hours,
                t.Minutes,
                t.Seconds,
                t.Milliseconds);
        maxTimeText.text = answer;

        if (BaseManager<DatabaseManager>.GetInstance().bIsLoggedIn)
        {
        }
    }

    public override void CloseScreen()
    {
        foreach(GameObject star in Stars)
        {
            star.SetActive(false);
        }
        foreach(GameObject coin in Coins)
        {
            coin.SetActive(false);
        }
        Peyote.SetActive(false);
        gameObject.SetActive(false);
        timeText.gameObject.SetActive(false);
        maxTimeText.gameObject.SetActive(false);
    }
}
