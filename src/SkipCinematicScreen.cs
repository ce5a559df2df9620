/*
 * Screen whose Skip asks the UI manager's video controller to stop the cinematic; closing only
 * deactivates it.
 */
using UnityEngine;

public class SkipCinematicScreen : ScreenController
{
    public void Skip()
    {
        BaseManager<UIManager>.GetInstance().theVideoController.SkipCinematic();
    }

    public override void CloseScreen()
    {
        this.gameObject.SetActive(false);
    }
}
