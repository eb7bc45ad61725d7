/*
 * Extends the skin-based renderer with a list of villager sprite renderers. It can find which
 * villager slot shows the same sprite as a given skin.
 */
using UnityEngine;

namespace Jalmeria.Map.Graphics
{
    public class RaftRendererGraphics : SimpleRendererGraphics
    {
        public SpriteRenderer[] villagerSpriteRenderers;

        /// <summary>
        /// Compares the SpriteRenderer sprite of the skin, by reference, with each villager
        /// renderer's sprite. Returns the first matching index, or −1 when none match or the list
        /// is empty.
        /// </summary>
        public int GetSpriteVillagerIndex(int skinIndex)
        {
            for (int i = 0; i < this.villagerSpriteRenderers.Length; ++i)
            {
                if (this.GetSkin(skinIndex).GetComponent<SpriteRenderer>().sprite == this.villagerSpriteRenderers[i].sprite)
                    return i;
            }
            return -1;
        }
    }
}
