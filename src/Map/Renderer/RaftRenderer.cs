/*
 * Adds every skin of the raft graphics to the central cell with small z steps, then checks each
 * skin's villager slot. A slot of -1 leaves the skin unchanged, a slot within the villagers array
 * shows that villager's map sprite, and a slot past its end hides the sprite object.
 */
using Jalmeria.Map.Graphics;
using Jalmeria.Village;
using UnityEngine;

namespace Jalmeria.Map.Renderer
{
    public class RaftRenderer : SimpleRenderer
    {
        public Villager[] villagers;
        protected override void AddSprites(LevelMap levelMap)
        {
            RaftRendererGraphics raftGraphics = this.graphics.GetComponent<RaftRendererGraphics>();
            for(int i = 0; i < graphics.SkinCount; i++)
            {
                SpriteRenderer spriteRenderer = AddSpriteFromGameObject(levelMap, (MapEntity.physicsModel.Width - 1) / 2, (MapEntity.physicsModel.Height - 1) / 2, graphics.GetSkin(i), zIndex + graphics.GetZIndex(i) + i * 0.1f / graphics.SkinCount).GetComponent<SpriteRenderer>();

                int spriteVillagerIndex = raftGraphics.GetSpriteVillagerIndex(i);
                if(spriteVillagerIndex != -1)
                {
                    if(spriteVillagerIndex < villagers.Length)
                        spriteRenderer.sprite = villagers[spriteVillagerIndex].mapSprite;
                    else
                        spriteRenderer.gameObject.SetActive(false);
                }
            }
        }
    }
}
