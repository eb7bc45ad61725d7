/*
 * Draws a waterfall of a saved height in the entity's central cell: vertical segments are stacked
 * first, then foam, edge and chop sprites are added. Foam is big from a height of 70 upward and
 * small below that.
 */
using Jalmeria.Attribute;
using Jalmeria.Map.Graphics;
using UnityEngine;

namespace Jalmeria.Map.Renderer
{
    public class WaterfallRenderer : MapEntityRenderer
    {
        private const int MIN_HEIGHT_FOR_BIG_FOAM = 70;

        public SimpleRendererGraphics[] verticalGraphics;
        public SimpleRendererGraphics bigFoamGraphics;
        public SimpleRendererGraphics smallFoamGraphics;
        public SimpleRendererGraphics edgeGraphics;
        public SimpleRendererGraphics chopGraphics;

        [FieldToSave]
        public WaterfallOrientation orientation;

        [FieldToSave]
        public int height;

        protected override void AddSprites(LevelMap levelMap)
        {
            int h = height;
            while (h > 0)
            {
                // Each full 100 uses verticalGraphics[9], and a remainder uses index ceil(h / 10)
                // - 1. Each segment is offset by the height still left; for example, a height of
                // 245 places full segments at 245 and 145, then index 4 at 45.
                if (h >= 100)
                {
                    AddSprite(verticalGraphics[9], 0.1f, levelMap, h);
                    h -= 100;
                }
                else
                {
                    AddSprite(verticalGraphics[Mathf.CeilToInt(h/10f) - 1], 0.1f, levelMap, h);
                    h = 0;
                }
            }

            //Foam
            AddSprite(height >= MIN_HEIGHT_FOR_BIG_FOAM ? bigFoamGraphics : smallFoamGraphics, 0.2f, levelMap);

            //Edges
            AddSprite(edgeGraphics, 0.2f, levelMap, height);

            //Chops
            AddSprite(chopGraphics, 0.1f, levelMap);
        }

        private void AddSprite(SimpleRendererGraphics graphics, float zIndex, LevelMap levelMap, float dy = 0)
        {
            AddSpriteFromGameObject(levelMap, (MapEntity.physicsModel.Width - 1) / 2, (MapEntity.physicsModel.Height - 1) / 2, graphics.GetSkin(0), zIndex + graphics.GetZIndex(0), dy);
        }

        public override Sprite GetPreviewSprite()
        {
            return verticalGraphics[9].GetSkin(0).GetComponent<SpriteRenderer>().sprite;
        }

        public enum WaterfallOrientation
        {
            NW,NE
        };
    }
}
