/*
 * Narrows UI raycast hits on this rect to points inside its Collider2D, so an irregular shape
 * reacts only where the collider covers it.
 */
using UnityEngine;

namespace Jalmeria.UI
{
    [RequireComponent(typeof(RectTransform), typeof(Collider2D))]
    public class Collider2DRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
    {
        private Collider2D myCollider;
        private RectTransform rectTransform;

        private void Awake()
        {
            myCollider = GetComponent<Collider2D>();
            rectTransform = GetComponent<RectTransform>();
        }

        public bool IsRaycastLocationValid(Vector2 screenPos, Camera eventCamera)
        {
            Vector3 worldPoint = Vector3.zero;
            // Projects the screen point onto the rectangle's plane. If that projection fails, the
            // hit is rejected without checking the collider.
            bool isValid = RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, screenPos, eventCamera, out worldPoint);
            if (isValid)
            {
                isValid = myCollider.OverlapPoint(worldPoint);
            }
            return isValid;
        }
    }
}
