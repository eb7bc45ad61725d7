/*
 * Treats each child of this transform as one skin, indexed by child order. SkinCount is the number
 * of children, GetSkin returns a child, and GetZIndex reads an optional
 * SimpleRendererGraphicsSpecialSprite on that child.
 */
using UnityEngine;

namespace Jalmeria.Map.Graphics
{
    public class SimpleRendererGraphics : MonoBehaviour
    {
        public int SkinCount
        {
            get
            {
                return this.transform.childCount;
            }
        }

        public GameObject GetSkin(int index)
        {
            return this.transform.GetChild(index).gameObject;
        }

        /// <summary>
        /// Returns the child's zIndexDelta when it has the marker component, otherwise 0. An index
        /// outside the range of children throws from GetChild.
        /// </summary>
        public float GetZIndex(int spriteIndex)
        {
            SimpleRendererGraphicsSpecialSprite specialSprite = this.transform.GetChild(spriteIndex).GetComponent<SimpleRendererGraphicsSpecialSprite>();
            if (specialSprite != null)
                return specialSprite.zIndexDelta;
            return 0;
        }
    }
}
