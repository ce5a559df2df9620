/*
 * Screen with a button that sends play back to the map through LevelGameManager; closing it
 * deactivates its GameObject.
 */
using UnityEngine;

public class AllLevelComplete : ScreenController
{
    public void ReturnToMap()
    {
        BaseManager<LevelGameManager>.GetInstance().ReturnToMap();
    }

    public void ShowAllCompleteScreen()
    {
    }

    public override void CloseScreen()
    {
        this.gameObject.SetActive(false);
    }
}
