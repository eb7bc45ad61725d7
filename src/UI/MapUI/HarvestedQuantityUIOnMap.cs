/*
 * Floating map label that moves towards world y 200 over one second, starts a 1.5 s fade after 0.5
 * s, and destroys itself when the fade ends, two seconds after it starts.
 */
using DG.Tweening;
using UnityEngine;

namespace Jalmeria.UI.MapUI
{
    public class HarvestedQuantityUIOnMap : UIOnMap
    {
        public SpriteRenderer background;
        public TextMesh text;

        private void Awake()
        {
            // The text is drawn on the background's sorting layer, one order above it, so it stays
            // visible.
            text.GetComponent<Renderer>().sortingLayerID = background.sortingLayerID;
            Debug.Log(text.GetComponent<Renderer>());
            text.GetComponent<Renderer>().sortingOrder = background.sortingOrder + 1;
        }

        void Start()
        {
            StartAnimation();
        }

        private void StartAnimation()
        {
            transform.DOMoveY(200, 1).SetEase(Ease.InOutSine);
            Invoke("FadeOutTween", 0.5f);
        }

        private void FadeOutTween()
        {
            Utility.SpriteRenderersFadeTo(gameObject, 0, 1.5f, Ease.InOutSine);
            Invoke("OnAnimationEnd", 1.5f);
        }

        private void OnAnimationEnd()
        {
            Destroy(gameObject);
        }
    }
}
