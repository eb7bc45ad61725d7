/*
 * Animates a progress bar by widening a Mask from zero to its parent's width, which reveals a
 * child Image already sized to full width, and then fades the image out. animationFilledListeners
 * are called when the mask is full and animationEndedListeners after the fade. Start caches the
 * mask and the first child's Image, so StartAnim must run after it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI
{
    public class ProgressBarAnim : MonoBehaviour
    {
        public delegate void AnimationEnded();
        public delegate void AnimationFilled();

        public const float DEFAULT_DURATION = 2f;

        public AnimationEnded animationEndedListeners;
        public AnimationFilled animationFilledListeners;
        public float fadeDuration = 0.5f;

        private Mask mask;
        private Image image;

        private void Start()
        {
            mask = GetComponent<Mask>();
            image = transform.GetChild(0).GetComponent<Image>();
        }

        public void OnAnimationFilled()
        {
            if (animationFilledListeners != null)
            {
                animationFilledListeners();
            }

            image.DOFade(0f, fadeDuration).SetEase(Ease.InCirc).OnComplete(OnAnimationEnd);
        }

        public void OnAnimationEnd()
        {
            if (animationEndedListeners != null)
            {
                animationEndedListeners();
            }
        }

        public void StartAnim(float duration = DEFAULT_DURATION)
        {
            // The image spans the full width from the start, so the growing mask only reveals it.
            image.rectTransform.sizeDelta = new Vector2(((RectTransform)mask.transform.parent.transform).sizeDelta.x, image.rectTransform.sizeDelta.y);
            mask.rectTransform.sizeDelta = new Vector2(0f, mask.rectTransform.sizeDelta.y);
            // Restores full opacity after a previous fade.
            image.color = Utility.ChangeAlpha(image.color, 1);
            mask.rectTransform.DOSizeDelta(TargetSizeDelta, duration).SetEase(Ease.Linear).OnComplete(OnAnimationFilled);
        }

        private Vector2 TargetSizeDelta
        {
            get
            {
                // Read when the tween starts, so later parent resizes do not change the target.
                return new Vector2(((RectTransform)transform.parent).sizeDelta.x, mask.rectTransform.sizeDelta.y);
            }
        }
    }
}
