using Jalmeria.Map.Graphics;
using UnityEngine;

namespace Jalmeria.Map.Renderer
{
    /// <summary>
    /// A multi-cell entity renderer that is not merged with others (no outline or if combined all other renderers couldn't implement PartRenderer anyway). 
    /// In that case we need to call addSprite at the right position below below so that cell and renderer dimensions are consistent.
    /// </summary>
    public class MultiCellRenderer : MapEntityRenderer
    {
        public MultiCellRendererGraphics graphics;

        protected override void AddSprites(LevelMap levelMap)
        {
            // Logs on every rebuild.
            Debug.Log(this.gameObject + " ; " + graphics);
            for(int i = 0; i < graphics.Width; i++)
            {
                for(int j = 0; j < graphics.Height; j++)
                {
                    MultiCellRendererGraphicsSprite[] multiCellRendererGraphicsSprites = graphics.GetSprites(i, j);



                    foreach(MultiCellRendererGraphicsSprite spriteRef in multiCellRendererGraphicsSprites)
                    {
                        // Each graphics cell goes on the matching cell of the entity, so the
                        // graphics size should match the physics model size.
                        AddSpriteFromGameObject(levelMap, i, j, spriteRef.gameObject, spriteRef.zIndex);
                    }
                }
            }
        }

        public override Sprite GetPreviewSprite()
        {
            // Guards empty graphics; the preview assumes the first sprite has a SpriteRenderer on
            // its own object.
            if(graphics.Width == 0 || graphics.Height == 0)
                return null;
            MultiCellRendererGraphicsSprite[] allSprites = graphics.GetSprites(0, 0);
            if(allSprites.Length > 0)
                return allSprites[0].GetComponent<SpriteRenderer>().sprite;
            return null;
        }



    }
}
