/*
 * Trigger zone that shows one of the HUD's numbered tutorial panels while the character stands
 * inside it. On exit it hides the panel and briefly ignores re-entry.
 */
using System.Collections;
using UnityEngine;
using DalnoRel.Constants;

public class TutorialRocks : MonoBehaviour
{
    /// <summary>
    /// Shows tutorial TutorialID while a character-layer collider is inside the trigger, unless an
    /// exit happened within the last 0.3 seconds.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (!this._exitingSign && collision.gameObject.layer == Game.LAYER_CHARACTER)
        {
            BaseManager<UIManager>.GetInstance().ingameScreen.showTutorial(this.TutorialID);
            this.anim.SetBool("Float", true);
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.layer == Game.LAYER_CHARACTER)
        {
            // The flag stays set for 0.3 s, so quickly leaving and coming back does not reopen the
            // panel. Re-entering during that window shows nothing until the next entry.
            this._exitingSign = true;
            BaseManager<UIManager>.GetInstance().ingameScreen.hideTutorial();
            this.anim.SetBool("Float", false);
            base.StartCoroutine("ResetTrigger");
        }
    }

    private IEnumerator ResetTrigger()
    {
        yield return new WaitForSeconds(0.3f);
        this._exitingSign = false;

        yield break;
    }

    public Animator anim;

    public int TutorialID;

    private bool _exitingSign;
}
