/*
 * Hovering starts an endless yoyo fade of the highlight image toward full opacity, and leaving
 * kills that loop and fades it back to zero. The EndTurn key, polled each frame, and TryEndTurn
 * both end the turn only when the village allows it. Ending the turn then switches off hover
 * highlighting and UI interaction.
 */
using DG.Tweening;
using Jalmeria;
using Jalmeria.Recipe;
using Jalmeria.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EndTurnButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Image bgWithLight;
    public float duration = 0.25f;
    public bool mouseOverEnabled = true;

    private DG.Tweening.Tween yoyoTween;  

    public bool MouseOverEnabled
    {
        get
        {
            return mouseOverEnabled;
        }

        set
        {
            mouseOverEnabled = value;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (mouseOverEnabled)
        {
            yoyoTween = bgWithLight.DOFade(1, duration).SetLoops(-1, DG.Tweening.LoopType.Yoyo);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        StopYoyoTweenAndFadeOut();
    }

    public void StopYoyoTweenAndFadeOut()
    {
        yoyoTween.Kill();
        bgWithLight.DOFade(0, duration).SetEase(DG.Tweening.Ease.InOutSine);
    }

    void Update()
    {
        // The key counts only while UI interaction is permitted and no interaction blocker is
        // enabled. After EndTurn it is ignored until something permits UI interaction again.
        if (InteractionManager.Instance.UIInteractionPermitted && InteractionManager.Instance.EnabledInteractionBlockerCount == 0 && RebindableInput.GetKeyDown("EndTurn"))
        {
            TryEndTurn();
        }
    }

    public void TryEndTurn()
    {
        if (Jalmeria.Village.Village.Instance.CanEndTurn())
        {
            EndTurn();
        }
    }

    public void EndTurn()
    {
        // Nothing in this class sets this back to true, so hover highlighting stays off until the
        // MouseOverEnabled property is set.
        mouseOverEnabled = false;
        Jalmeria.Village.Village.Instance.EndTurn();
        InteractionManager.Instance.SetUIInteractionPermitted(false);
    }
}
