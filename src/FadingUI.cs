/*
 * Fades every Graphic under this object, inactive ones included, over 0.3 seconds. FadeIn
 * activates the object and tweens alpha up to maxAlpha. FadeOut tweens alpha to zero and
 * deactivates the object once the fade ends. The first FadeIn zeroes all alphas so the fade starts
 * from transparent. lastFadeCallIsOut records the latest direction, which ToggleFade and the
 * delayed deactivation both read. Subclasses can veto either direction through the two
 * authorization hooks.
 */
using DG.Tweening;
using Jalmeria.UI;
using UnityEngine;
using UnityEngine.UI;

public class FadingUI : MonoBehaviour
{
    private const float FADE_DURATION = 0.3f;

    public float maxAlpha = 1;

    protected bool lastFadeCallIsOut = true;
    private bool firstCall = true;

    public virtual void FadeIn()
    {
        CheckFirstCall();
        if(IsFadeInAuthorized()) {
            lastFadeCallIsOut = false;
            gameObject.SetActive(true);
            FadeTo(maxAlpha, DG.Tweening.Ease.OutSine);
        }
    }

    protected virtual bool IsFadeInAuthorized()
    {
        return true;
    }

    protected virtual bool IsFadeOutAuthorized()
    {
        return true;
    }

    private void CheckFirstCall()
    {
        if(firstCall)
        {
            firstCall = false;
            Graphic[] graphics = GetComponentsInChildren<Graphic>(true);
            foreach (Graphic graphic in graphics)
            {
                graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, 0);
            }
        }
    }

    public virtual void FadeOut()
    {
        if (IsFadeOutAuthorized())
        {
            UseInteractionBlocker uib = GetComponent<UseInteractionBlocker>();
            if (uib != null)
            {
                // Frees this panel's hold on its interaction blocker as soon as the fade-out
                // starts, not when it ends.
                uib.InteractionBlocker.ReleaseBlocker(uib);
            }

            lastFadeCallIsOut = true;
            FadeTo(0, DG.Tweening.Ease.InSine, "SetInactive");
        }
    }

    public void FadeTo(float value, DG.Tweening.Ease ease, string callback=null)
    {
        Graphic[] graphics = GetComponentsInChildren<Graphic>(true);
        foreach (Graphic graphic in graphics)
        {
            FadingUIMaxAlpha maxAlphaComp = graphic.GetComponent<FadingUIMaxAlpha>();
            // A FadingUIMaxAlpha caps the target, e.g. FadeIn with maxAlpha 1 on a graphic capped
            // at 0.4 tweens it to 0.4. A fade to 0 is unaffected.
            graphic.DOFade(maxAlphaComp==null ? value: Mathf.Min(value,maxAlphaComp.maxAlpha), FADE_DURATION).SetEase(ease);
        }
        if (callback != null) { 
            Invoke(callback, FADE_DURATION);
        }
    }

    private void SetInactive()
    {
        // Invoked by name after the fade-out. If FadeIn ran during those 0.3 seconds, the flag is
        // false and the object stays active.
        if (lastFadeCallIsOut) {
            gameObject.SetActive(false);
        }
    }

    public void ToggleFade()
    {
        if (lastFadeCallIsOut)
            FadeIn();
        else
            FadeOut();
    }
}
