/*
 * Draws a fish by picking one of four directional graphics sets from the fish's current direction
 * and adding every skin of that set to the entity's central cell.
 */
using Jalmeria.Map.Graphics;
using UnityEngine;
namespace Jalmeria.Map.Renderer
{
    public class FishRenderer : MapEntityRenderer
    {
        public SimpleRendererGraphics nwGraphics, neGraphics, swGraphics, seGraphics;
        public float zIndex;
        public Fish fish;
        public override Sprite GetPreviewSprite()
        {
            return nwGraphics.GetSkin(0).GetComponent<SpriteRenderer>().sprite;
        }

        protected override void AddSprites(LevelMap levelMap)
        {
            SimpleRendererGraphics graphics = this.GetGraphics(fish.CurrentDirection);
            for (int i = 0; i < graphics.SkinCount; i++)
            {
                // Integer division picks the central cell: a 3x3 entity uses [1][1] and a 2x2 one
                // uses [0][0]. The extra i * 0.1f / SkinCount stays below 0.1, for example 0.05
                // for skin 1 of 2.
                AddSpriteFromGameObject(levelMap, (MapEntity.physicsModel.Width - 1) / 2, (MapEntity.physicsModel.Height - 1) / 2, graphics.GetSkin(i), zIndex + graphics.GetZIndex(i) + i * 0.1f / graphics.SkinCount);
            }
        }

        private SimpleRendererGraphics GetGraphics(Vector2I direction)
        {
            // The x component is checked first, so a diagonal such as (1, 1) picks seGraphics, and
            // (0, 0) falls through to neGraphics.
            if (direction.x == 1)
            {
                return seGraphics;
            }
            else if (direction.x == -1)
            {
                return nwGraphics;
            }
            else if (direction.y == 1)
            {
                return swGraphics;
            }
            return neGraphics;
        }

    }
}
