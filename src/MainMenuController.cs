/*
 * Main menu screen: on enable it shows the sound icon that matches the current mute state and the
 * app version, and its button handlers toggle mute, fill the news text, and hand off to the lineup
 * or map screen before hiding itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : ScreenController
{
    public GameObject soundActive;
    public GameObject soundInactive;
    public Text textNews;
    public Text txtVersion;

    public void OnEnable()
    {
        if(BaseManager<SoundManager>.GetInstance().isSoundMute)
        {
            soundActive.SetActive(false);
            soundInactive.SetActive(true);
        }
        else
        {
            soundActive.SetActive(true);
            soundInactive.SetActive(false);
        }

        txtVersion.text = $"Ver {Application.version}";
    }

    public void QuitarBackground()
    {
        BaseManager<UIManager>.GetInstance().TMPNoBackground = true;
    }

    public void FullWithNews()
    {
        // Each news entry goes on its own line; an empty list leaves the text empty.
        textNews.text = string.Join("\n", BaseManager<DatabaseManager>.GetInstance().NewsList);
    }

    public void MuteAudio()
    {
        // The icons and the Mute call both follow the inverted state, so one press flips the sound
        // and its display together.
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

    public void CloseAndShowLineup()
    {
        BaseManager<UIManager>.GetInstance().ShowLineup();
        CloseScreen();
    }

    public void CloseAndShowMap()
    {
        BaseManager<UIManager>.GetInstance().ShowMapArea();
        CloseScreen();
    }

    public override void CloseScreen()
    {
        gameObject.SetActive(false);
    }
}
