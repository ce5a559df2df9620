/*
 * Splash screen: its open and close overrides only call the empty base hooks, and ShowMainMenu
 * activates the main screen without hiding this one, which CloseThisWindow does.
 */
using UnityEngine;

public class SplashScreen : ScreenController
{
    public override void CloseScreen()
    {
        base.CloseScreen();
    }

    public override void OpenScreen()
    {
        base.OpenScreen();
    }

    public void ShowMainMenu()
    {
        BaseManager<UIManager>.GetInstance().mainScreen.gameObject.SetActive(true);
    }

    public void CloseThisWindow()
    {
        gameObject.SetActive(false);
    }
}
