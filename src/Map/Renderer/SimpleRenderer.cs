/*
 * Draws an entity from one graphics set in its central cell: either a single skin, picked at
 * random on init and saved, or every skin stacked with small z steps. After the sprites are added,
 * an Animator on the graphics has its controller copied onto the first cell element, so the
 * sprites under it can be animated.
 */
using Jalmeria.Attribute;
using Jalmeria.Map.Graphics;
using UnityEngine;

namespace Jalmeria.Map.Renderer
{
    public class SimpleRenderer : MapEntityRenderer
    {
        public SimpleRendererGraphics graphics;
        public bool useAllSprites;

        [FieldToSave]
        public int skinIndex; // The index of the current sprite displayed
        public float zIndex;
        public Sprite specialPreviewSprite;

        public override void OnInit()
        {
            if(!useAllSprites)
            {
                // Random.Range with int bounds excludes the upper bound, so the index runs from 0
                // to SkinCount - 1.
                skinIndex = Random.Range(0, this.graphics.SkinCount);
            }
        }

        protected override void AddSprites(LevelMap levelMap)
        {
            if(useAllSprites)
            {
                for(int i = 0; i < graphics.SkinCount; i++)
                {
                    // Skin i gets an extra i * 0.1 / SkinCount, for example 0, 0.033 and 0.067 for
                    // three skins, so stacked skins never share a z.
                    AddSpriteFromGameObject(levelMap, (MapEntity.physicsModel.Width - 1) / 2, (MapEntity.physicsModel.Height - 1) / 2, graphics.GetSkin(i), zIndex + graphics.GetZIndex(i) + i * 0.1f / graphics.SkinCount);
                }
            }
            else
            {
                AddSpriteFromGameObject(levelMap, (MapEntity.physicsModel.Width - 1) / 2, (MapEntity.physicsModel.Height - 1) / 2, graphics.GetSkin(skinIndex), zIndex + graphics.GetZIndex(skinIndex));
            }
        }

        public override Sprite GetPreviewSprite()
        {
            // A special preview sprite, when set, is returned before the graphics are looked at.
            if(specialPreviewSprite != null)
            {
                return specialPreviewSprite;
            }
            if(graphics == null || graphics.SkinCount == 0)
            {
                return null;
            }
            return graphics.GetSkin(0).GetComponentInChildren<SpriteRenderer>().sprite;
        }

        public override void AddToMap(LevelMap levelMap)
        {
            base.AddToMap(levelMap);

            // Does the gameobject has an animation
            Animator animator = graphics.GetComponent<Animator>();
            if(animator != null)
            {
                Animator newAnimator = this.GetCellElements(levelMap)[0][0].gameObject.AddComponent<Animator>();
                newAnimator.runtimeAnimatorController = animator.runtimeAnimatorController;
            }
        }
    }
}
