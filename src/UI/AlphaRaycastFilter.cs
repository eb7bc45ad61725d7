/*
 * Raycast filter that lets UI clicks hit the image only where the sprite's texture is opaque
 * enough, so transparent areas pass clicks through.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI
{
    public class AlphaRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
    {
        public float minBlockingAlpha;
        private RectTransform rectTransform;
        private Image image;

        private void Awake()
        {
            rectTransform = transform as RectTransform;
            image = GetComponent<Image>();
        }

        public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            Vector2 localPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera, out localPos);

            // Normalises the local point to 0..1 from the rect's bottom-left. Example: in a
            // 200x100 rect, an offset of (50,25) gives (0.25,0.25), which samples pixel (64,64) of
            // a 256x256 texture.
            Vector2 pivotPos = localPos - rectTransform.rect.min;
            pivotPos.x /= rectTransform.rect.width;
            pivotPos.y /= rectTransform.rect.height;

            Texture2D texture = image.sprite.texture;
            // GetPixel needs a readable texture. The hit counts only when alpha is strictly above
            // minBlockingAlpha.
            return texture.GetPixel((int)(pivotPos.x * texture.width), (int)(pivotPos.y * texture.height)).a > minBlockingAlpha;
        }
    }
}
