/*
 * Sets a flag on the village's map interaction manager while the pointer is over this scroll view,
 * and clears it when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Jalmeria.Village;

[DisallowMultipleComponent]
public class JalmeriaScrollView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        Village.Instance.mapInteractionManager.mouseOverScrollView = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SetMouseExitScrollView();
    }

    /// <summary>
    /// Static, so the flag can be cleared without a reference to any scroll view instance.
    /// </summary>
    public static void SetMouseExitScrollView()
    {
        Village.Instance.mapInteractionManager.mouseOverScrollView = false;
    }
}
