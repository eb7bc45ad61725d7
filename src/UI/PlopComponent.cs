/*
 * Scales an image up to scale on pointer enter and back to 1 on pointer exit, each over 0.3
 * seconds with an elastic ease, so hovering makes it pop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI
{
    public class PlopComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Image imageToPlop;
        public float scale = 1.15f;

        public void OnPointerEnter(PointerEventData eventData)
        {
            imageToPlop.transform.DOScale(scale, 0.3f).SetEase(Ease.OutElastic);
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            imageToPlop.transform.DOScale(1f, 0.3f).SetEase(Ease.OutElastic);
        }
    }
}
