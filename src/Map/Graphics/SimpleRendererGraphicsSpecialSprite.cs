/*
 * Marks a skin child that needs a z-index offset, holding the offset that
 * SimpleRendererGraphics.GetZIndex returns.
 */
using UnityEngine;

namespace Jalmeria.Map.Graphics
{
    public class SimpleRendererGraphicsSpecialSprite : MonoBehaviour
    {
        public float zIndexDelta;
    }
}
