/*
 * Unity component with an Inspector-editable tutorial ID and empty show/hide methods.
 */
using UnityEngine;

public class TutorialAnim : MonoBehaviour
{
    public int TutorialID = 0;

    public void ShowTutorial() {
    }

    public void HideTutorial() {
    }
}
