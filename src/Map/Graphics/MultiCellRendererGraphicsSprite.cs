/*
 * Holds a zIndex for each sprite that MultiCellRendererGraphics creates inside a grid cell.
 */
using UnityEngine;

namespace Jalmeria.Map.Graphics
{
    public class MultiCellRendererGraphicsSprite : MonoBehaviour
    {
        public float zIndex;
    }
}
