/*
 * Popup screen whose confirm button is hidden on every OpenScreen and shown only after
 * ActivateButton is called; confirming hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupScreenController : ScreenController
{
    public GameObject buttonConfirm;
    public Text text;

    public void ConfirmButton()
    {
        gameObject.SetActive(false);
    }

    public override void OpenScreen()
    {
        buttonConfirm.SetActive(false);
        gameObject.SetActive(true);
    }

    public void ActivateButton()
    {
        buttonConfirm.SetActive(true);
    }
}
