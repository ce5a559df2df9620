/*
 * Screen-transition overlay driven by an Animator: OpenScreen rewinds it and fires FadeOut,
 * Anim_FadeOutEnd calls Transition_Inter and after timeToSleep seconds fires FadeIn, and
 * Anim_FadeInEnd calls Transition_End. Each step resets the opposite trigger so a leftover one
 * does not fire.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransitionController : ScreenController
{
    public Animator anim;
    public float timeToSleep;

    public void OnEnable()
    {
        anim.Rebind();
    }

    public override void OpenScreen()
    {
        anim.Rebind();
        anim.SetTrigger("FadeOut");
        anim.ResetTrigger("FadeIn");
    }

    public void Anim_FadeOutEnd()
    {
        StartCoroutine(ETimeRest());
    }

    IEnumerator ETimeRest()
    {
        BaseManager<UIManager>.GetInstance().Transition_Inter();

        yield return new WaitForSeconds(timeToSleep);

        CCloseScreen();
    }

    public void CCloseScreen()
    {
        anim.ResetTrigger("FadeOut");
        anim.SetTrigger("FadeIn");
    }

    public void Anim_FadeInEnd()
    {
        BaseManager<UIManager>.GetInstance().Transition_End();
    }
}
