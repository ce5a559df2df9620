/*
 * When the character enters the trigger, optionally plays an animation and a sound, then activates
 * interactive objects one after another with configurable delays. The collider is disabled as soon
 * as the sequence starts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DalnoRel.Constants;

/// <summary>
/// Fires its list of interactive objects once, the first time a collider on the character layer
/// enters the trigger.
/// </summary>
public class TriggerMovementObject : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        if (!useImage)
        {
            // Without an image, the animator's object is hidden for good and never triggered.
            this.anim.gameObject.SetActive(false);
        }
        this._hasBeenActivated = false;
        this._collider = base.GetComponent<Collider2D>();
    }

    public void OnTriggerEnter2D(Collider2D collider)
    {
        if (!this._hasBeenActivated && collider.gameObject.layer == Game.LAYER_CHARACTER)
        {
            this._hasBeenActivated = true;
            // The list is sorted by orderInActivator only when the first entry's order is nonzero.
            // Orders [2,0,1] become [0,1,2], while [0,2,1] stay as authored. The list must not be
            // empty.
            if (this.objsToActive[0].orderInActivator != 0)
            {
                this.objsToActive = (from x in this.objsToActive
                    orderby x.orderInActivator
                    select x).ToList<InteractiveObjectBase>();
            }
            if (this.useImage)
            {
                this.anim.SetBool("Start", true);
                if (BaseManager<LevelGameManager>.GetInstance().MyMusicController)
                {
                    BaseManager<LevelGameManager>.GetInstance().MyMusicController.StartSoundFX(Game.SDFX_ActivatorObject);
                }
            }
            base.StartCoroutine(this.EActivateTimer());
        }
    }

    private IEnumerator EActivateTimer()
    {
        if (this._collider != null)
        {
            // StartCoroutine runs up to the first yield at once, so the collider is off before the
            // current physics callback ends.
            this._collider.enabled = false;
        }
        if (this.DelayBeforeAllObjectsActivate > 0f)
        {
            yield return new WaitForSeconds(this.DelayBeforeAllObjectsActivate);
        }
        // The per-object delay also comes before the first object. With a start delay of 1 and a
        // gap of 0.5, three objects activate at 1.5, 2.0 and 2.5 s.
        foreach (InteractiveObjectBase obj in this.objsToActive)
        {
            if (this.DelayBetweenEveryObject > 0f)
            {
                yield return new WaitForSeconds(this.DelayBetweenEveryObject);
            }
            obj.ActivateObject();
        }
        yield break;
    }

    public bool useImage = true;

    public List<InteractiveObjectBase> objsToActive;

    public float DelayBeforeAllObjectsActivate;

    public float DelayBetweenEveryObject;

    private bool _hasBeenActivated;

    public Animator anim;

    private Collider2D _collider;
}
