/*
 * Opens an assignable tutorial panel through its FadingUI. On hover the button scales elastically
 * up to 1.2, and on exit back to 1, each over 0.3 seconds.
 */
using DG.Tweening;
using Jalmeria.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI
{
    public class HelpButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public FadingUI tutorialToOpen;
        public Image scaledImage;

        public void SetTutorialToOpen(FadingUI fadingUI)
        {
            tutorialToOpen = fadingUI;
        }

        public void OpenTutorial()
        {
            tutorialToOpen.FadeIn();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            scaledImage.transform.DOScale(1.2f, 0.3f).SetEase(DG.Tweening.Ease.OutElastic);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            scaledImage.transform.DOScale(1f, 0.3f).SetEase(DG.Tweening.Ease.OutElastic);
        }
    }
}
