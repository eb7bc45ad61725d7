/*
 * Base for components that draw a map entity: subclasses implement AddSprites, and the helpers
 * here parent each new sprite object under the entity's CellElement in a given cell. Each sprite
 * is placed vertically from water height or a forced altitude, its z is derived from z index and
 * floor, and its sorting order comes from the cell's line. The per-cell element grid is resolved
 * lazily from the level map and cached until RemoveFromMap clears it. Alpha and PosDelta are
 * pushed to every sprite or cell element when they change, and the DOTween fades and moves go
 * through those setters.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using ExposeProperty;
using OutlineEffect;
using Jalmeria.Attribute;
using Jalmeria.Map.Physics;
using UnityEngine;
using UnityEngine.Events;

namespace Jalmeria.Map.Renderer
{
    [RequireComponent(typeof (MapEntity))]
    [DisallowMultipleComponent]
    public abstract class MapEntityRenderer : ExposableMonobehaviour
    {
        public const float DEFAULT_FADE_DURATION = 1.5f;
        /// <summary>
        /// Each floor in firstFloor shifts the z index by 10 (see GetRealZIndex).
        /// </summary>
        public const int Z_INDICES_PER_FLOOR = 10;

        private MapEntity mapEntity;
        /// <summary>
        /// Cached [width][height] grid of the elements the ancestor entity owns in each covered
        /// cell. Null means it is not resolved yet or was cleared.
        /// </summary>
        private CellElement[][] cellElements;

        //To set ONLY to PART of a multi part entity
        public MapEntityRenderer parentRenderer;

        /// <summary>
        /// When set, new sprites get this material in InitSpriteRenderer, and SetSpecialMaterial
        /// pushes it onto existing ones.
        /// </summary>
        protected Material specialMaterial;

        /// <summary>
        /// Together with forcedAltitude, this makes GetAugmentedPosY place sprites as if the cell
        /// stood at forcedAltitude instead of its own altitude.
        /// </summary>
        [FieldToSave]
        public bool useForcedAltitude;

        [FieldToSave]
        public int forcedAltitude;

        [ExposeProperty]
        public float Alpha
        {
            get
            {
                return alpha;
            }
            set
            {
                // Skipping unchanged values avoids walking every sprite when the same alpha is set
                // repeatedly. The value acts as a multiplier on each sprite's recorded original
                // alpha.
                if(value != alpha)
                {
                    alpha = value;
                    LevelMap levelMap = GetLevelMap();
                    if(levelMap != null)
                    {
                        List<SpriteRenderer> sprites = FindSpriteRenderers(levelMap);
                        foreach(SpriteRenderer sprite in sprites)
                        {
                            UpdateAlpha(sprite);
                        }
                    }
                }
            }
        }

        [ExposeProperty]
        public Vector2 PosDelta
        {
            get
            {
                return this.posDelta;
            }
            set
            {
                // The offset is stored even when no level map is found, so AddToMap can reapply it
                // once the cell elements exist.
                this.posDelta = value;
                LevelMap levelMap = GetLevelMap();
                if(levelMap != null)
                {
                    CellElement[][] cellElements = this.GetCellElements(levelMap);
                    for(int i = 0; i < cellElements.Length; i++)
                    {
                        for(int j = 0; j < cellElements[i].Length; j++)
                        {
                            // Every cell element gets the same local offset, so the whole entity
                            // moves together.
                            cellElements[i][j].transform.localPosition = posDelta;
                        }
                    }
                }
            }
        }

        public UnityEvent onFadeInCompleted;

        /// <summary>
        /// Adds the cell's water height to sprite positions even when the floor rule in
        /// GetAugmentedPosY would not.
        /// </summary>
        public bool keepBelowSurface;

        [FieldToSave]
        public bool flipX;

        private float alpha = 1.0f;
        private Vector2 posDelta = new Vector2(0, 0);

        protected virtual void Awake()
        {
            alpha = 1;
        }

        public void FadeIn(float duration = DEFAULT_FADE_DURATION)
        {
            // Starts fully transparent so the tween always runs from 0 to 1, whatever the previous
            // alpha.
            Alpha = 0;
            FadeTo(1, duration, OnFadeInCompleted);
        }

        public TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> FadeTo(float endValue, float duration, TweenCallback callback = null)
        {
            // The getter and setter go through Alpha, so each tween step reapplies alpha to all
            // sprites. The linear ease gives a constant fade rate.
            TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> tween = DOTween.To(() => { return Alpha; }, x => { Alpha = x; }, endValue, duration).SetEase(Ease.Linear);
            if(callback != null)
            {
                tween.OnComplete(callback);
            }
            return tween;
        }

        public TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> FadeOutThenDeactivate(float duration = DEFAULT_FADE_DURATION)
        {
            Alpha = 1;
            return FadeTo(0, duration, DeactivateEntity);
        }

        public TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> FadeOutThenDelete(bool destroyEntity = true, float duration = DEFAULT_FADE_DURATION)
        {
            Alpha = 1;
            // With destroyEntity, the completed fade calls RemoveEntity with true; otherwise it
            // passes false.
            if(destroyEntity)
            {
                return FadeTo(0, duration, DestroyEntity);
            }
            else
            {
                return FadeTo(0, duration, RemoveEntityFromMap);
            }
        }

        public TweenerCore<Vector2, Vector2, DG.Tweening.Plugins.Options.VectorOptions> MoveTo(Vector2 endPosition, float duration)
        {
            // Tweens through PosDelta, so each step moves every cell element.
            return DOTween.To(() => { return PosDelta; }, x => { PosDelta = x; }, endPosition, duration);
        }

        private void DestroyEntity()
        {
            this.GetLevelMap().RemoveEntity(this.MapEntity, true);
        }

        private void DeactivateEntity()
        {
            // Removes the entity from the map first, then deactivates its GameObject.
            RemoveEntityFromMap();
            this.MapEntity.gameObject.SetActive(false);
        }

        private void RemoveEntityFromMap()
        {
            this.GetLevelMap().RemoveEntity(this.MapEntity, false);
        }

        public virtual void AddToMap(LevelMap levelMap)
        {
            AddSprites(levelMap);
            // Reassigning the stored offset pushes it onto the cell elements now that AddSprites
            // has run.
            PosDelta = posDelta;
        }

        public virtual void OnInit() { }

        public List<SpriteRenderer> GetSprites(LevelMap levelMap)
        {
            List<SpriteRenderer> sprites = new List<SpriteRenderer>();
            CellElement[][] cellElements = this.GetCellElements(levelMap);
            for(int i = 0; i < cellElements.Length; i++)
            {
                for(int j = 0; j < cellElements[i].Length; j++)
                {
                    // Collects sprites at any depth under each cell element, including the
                    // element's own. GetComponentsInChildren without the true argument leaves out
                    // inactive ones.
                    sprites.AddAll(cellElements[i][j].GetComponentsInChildren<SpriteRenderer>());
                }
            }
            return sprites;
        }

        private void RemoveSprites(LevelMap levelMap)
        {
            List<SpriteRenderer> spriteRenderers = GetSprites(levelMap);
            foreach(SpriteRenderer spriteRenderer in spriteRenderers)
            {
                if(spriteRenderer != null)
                {
                    // DestroyImmediate removes the objects at once, so AddSprites called right
                    // after in UpdateRenderer sees the current child count when naming new
                    // sprites.
                    DestroyImmediate(spriteRenderer.gameObject);
                }
            }
            // The recorded original alphas are dropped along with their renderers, so re-added
            // renderers can be registered afresh.
            this.originalAlphas = new Dictionary<SpriteRenderer, float>();
        }

        public virtual void RemoveFromMap(LevelMap levelMap)
        {
            // Only the caches are cleared here; sprites are not removed, and the next
            // GetCellElements or MapEntity access resolves them again.
            this.cellElements = null;
            mapEntity = null;
        }

        protected abstract void AddSprites(LevelMap levelMap);

        public abstract Sprite GetPreviewSprite();

        protected MapEntity MapEntity
        {
            get
            {
                // Fetched lazily; Unity's null check also triggers a re-fetch after the cached
                // component is destroyed.
                if(mapEntity == null)
                {
                    mapEntity = GetComponent<MapEntity>();
                }
                return mapEntity;
            }
        }

        protected MapCell GetCell(LevelMap levelMap, int i, int j)
        {
            // i and j are offsets from the entity's position, so (0, 0) is the cell at
            // positionOnMap.
            return levelMap.GetCell(this.MapEntity.positionOnMap + new Vector2I(i, j));
        }

        private MapEntity GetAncestorMapEntity()
        {
            // A part of a multi part entity walks up parentRenderer to the top renderer, whose
            // entity owns the cell elements.
            if(parentRenderer == null)
            {
                return this.MapEntity;
            }
            return parentRenderer.GetAncestorMapEntity();
        }

        public CellElement[][] GetCellElements(LevelMap levelMap)
        {
            if(cellElements == null)
            {
                // The grid is sized from the physics model; for example, a 2x3 model yields two
                // columns of three elements.
                PhysicsModel physicsModel = this.MapEntity.physicsModel;
                cellElements = new CellElement[physicsModel.Width][];
                for(int i = 0; i < physicsModel.Width; i++)
                {
                    cellElements[i] = new CellElement[physicsModel.Height];
                    for(int j = 0; j < physicsModel.Height; j++)
                    {
                        cellElements[i][j] = GetCell(levelMap, i, j).GetElementFromEntity(GetAncestorMapEntity());
                        if(cellElements[i][j] == null)
                        {
                            // If any cell lacks an element for the ancestor entity, the partial
                            // grid is discarded and null is returned, so a later call retries.
                            // IsAddedToMap relies on this null.
                            cellElements = null;
                            return null;
                        }
                    }
                }
            }
            return cellElements;
        }

        protected SpriteRenderer AddSpriteFromSpriteRef(LevelMap levelMap, Sprite sprite, float zIndex)
        {
            return AddSpriteFromSpriteRef(levelMap, sprite, 0, zIndex);
        }

        protected SpriteRenderer AddSpriteFromSpriteRef(LevelMap levelMap, Sprite sprite, int dy, float zIndex)
        {
            return AddSpriteFromSpriteRef(levelMap, sprite, 0, dy, zIndex);
        }

        /// <param name="dx"> Distance x in pixels</param>
        /// <param name="dy"> Distance y in pixels</param>
        /// <param name="zIndex"> Z index delta</param>
        protected SpriteRenderer AddSpriteFromSpriteRef(LevelMap levelMap, Sprite sprite, int dx, int dy, float zIndex)
        {
            return AddSpriteFromSpriteRef(levelMap, 0, 0, sprite, dx, dy, zIndex);
        }

        protected SpriteRenderer AddSpriteFromSpriteRef(LevelMap levelMap, int i, int j, Sprite sprite, int dx, int dy, float zIndex)
        {
            CellElement cellElement = GetCellElements(levelMap)[i][j];
            // Naming by child count gives Sprite 0, Sprite 1 and so on within one cell element.
            GameObject spriteObject = new GameObject("Sprite " + cellElement.transform.childCount);
            // Passing false for worldPositionStays makes the position set next a local offset
            // inside the cell element.
            spriteObject.transform.SetParent(cellElement.transform, false);
            // dx is used as x directly, while y goes through GetAugmentedPosY and z through
            // GetRealZIndex.
            spriteObject.transform.localPosition = new Vector3(dx, GetAugmentedPosY(dy, levelMap, i, j), GetRealZIndex(zIndex));
            SpriteRenderer spriteRenderer = spriteObject.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = sprite;
            AddSpriteCommon(levelMap, i, j, spriteObject);
            return spriteRenderer;
        }

        /// <summary>
        /// Update the sprites above (used when the sprite is animated so you can't use AddSpriteFromGameObject)
        /// </summary>
        public void UpdateSprites(LevelMap levelMap)
        {
            // Only the first child of the first cell element is moved, using the base y recorded
            // by the most recent AddSpriteFromGameObject call.
            Transform child = this.GetCellElements(levelMap)[0][0].transform.GetChild(0);
            child.localPosition = new Vector3(child.localPosition.x, GetAugmentedPosY(this.addedSpriteBaseY, levelMap, 0, 0), child.localPosition.z);
            // With onlyUpdate set, only the sorting order is refreshed, so the material and alpha
            // are not reapplied and originalAlphas is not added to twice.
            AddSpriteCommon(levelMap, 0, 0, child.gameObject, true);
        }

        protected GameObject AddSpriteFromGameObject(LevelMap levelMap, GameObject originalObject, float zIndex, float dy = 0)
        {
            return AddSpriteFromGameObject(levelMap, 0, 0, originalObject, zIndex, dy);
        }

        protected GameObject AddSpriteFromGameObject(LevelMap levelMap, int i, int j, GameObject originalObject, float zIndex, float dy = 0)
        {
            // The copy keeps its prefab local position, which becomes the starting x and base y
            // within the cell element.
            GameObject spriteObject = Instantiate(originalObject);
            spriteObject.transform.SetParent(this.GetCellElements(levelMap)[i][j].transform, false);
            // The assignment inside the call records the prefab y plus dy in addedSpriteBaseY,
            // before the water or altitude adjustment, for UpdateSprites to reuse.
            spriteObject.transform.localPosition = new Vector3(spriteObject.transform.localPosition.x, 
                GetAugmentedPosY(addedSpriteBaseY = spriteObject.transform.localPosition.y + dy, levelMap, i, j), 
                GetRealZIndex(zIndex));
            AddSpriteCommon(levelMap, i, j, spriteObject);
            return spriteObject;
        }

        private void AddSpriteCommon(LevelMap levelMap, int i, int j, GameObject spriteObject, bool onlyUpdate = false)
        {
            // Sprites take their cell's line index as sorting order, so cells with a higher line
            // index draw over lower ones.
            int cellLineIndex = this.GetCell(levelMap, i, j).GetCellLineIndex();
            // Inactive children are included, so they are set up too.
            SpriteRenderer[] spriteRenderers = spriteObject.GetComponentsInChildren<SpriteRenderer>(true);
            foreach(SpriteRenderer spriteRenderer in spriteRenderers)
            {
                InitSpriteRenderer(spriteRenderer, cellLineIndex, onlyUpdate);
            }
        }

        private void InitSpriteRenderer(SpriteRenderer spriteRenderer, int cellLineIndex, bool onlyUpdate = false)
        {
            spriteRenderer.sortingOrder = cellLineIndex;
            if(!onlyUpdate)
            {
                spriteRenderer.sortingLayerName = "Map";
                if(specialMaterial != null)
                {
                    SetSpecialMaterial(spriteRenderer, specialMaterial);
                }
                // Records the renderer's alpha before the entity alpha is applied, so UpdateAlpha
                // multiplies from it. Dictionary.Add throws if the same renderer is initialised
                // twice without onlyUpdate.
                originalAlphas.Add(spriteRenderer, spriteRenderer.color.a);
                UpdateAlpha(spriteRenderer);
            }
        }

        private float GetRealZIndex(float zIndex)
        {
            // A higher z index or floor gives a smaller local z: zIndex 2 on firstFloor 1 gives
            // 100 - (2 + 10) = 88.
            return 100 - (zIndex + this.MapEntity.firstFloor * Z_INDICES_PER_FLOOR);
        }

        private float GetAugmentedPosY(float basePosY, LevelMap levelMap, int i, int j)
        {
            // This is the cell at offset (i, j) from the entity, as in GetCell.
            MapCell cell = levelMap.GetCell(mapEntity.positionOnMap.x + i, mapEntity.positionOnMap.y + j);
            // The entity's own local y is folded into each sprite's position.
            basePosY += this.MapEntity.transform.localPosition.y;
            int waterHeight = MapUtility.GetWaterHeight(cell);


            if(useForcedAltitude)
            {
                // Shifts by the difference between the forced and actual altitude; for example,
                // forced 50 on a cell at altitude 30 adds 20.
                basePosY += forcedAltitude - cell.Altitude;
            }
            else if((this.MapEntity.firstFloor >= 1 && waterHeight > 0) || keepBelowSurface)
            {
                // Water height is added only for entities on floor 1 or above with water in the
                // cell, or whenever keepBelowSurface is set. A forced altitude takes precedence
                // over both.
                basePosY += waterHeight;
            }

            return basePosY;
        }

        public virtual void CellAltitudeChanged(MapCell cell)
        {

        }

        public void UpdateRenderer(LevelMap levelMap)
        {
            // Rebuilds from scratch: old sprites go first, so originalAlphas and child names start
            // fresh.
            RemoveSprites(levelMap);
            AddSprites(levelMap);
        }

        public LevelMap GetLevelMap()
        {
            // The map is found among the renderer's ancestors, so this is null when the entity is
            // not under a LevelMap.
            return GetComponentInParent<LevelMap>();
        }

        public void SetSpecialMaterial(Material material, LevelMap levelMap)
        {
            this.specialMaterial = material;
            if(IsAddedToMap(levelMap))
            {
                List<SpriteRenderer> spriteRenderers = FindSpriteRenderers(levelMap);
                foreach(SpriteRenderer spriteRenderer in spriteRenderers)
                {
                    // Renderers carrying an Outline component keep their current material.
                    if(spriteRenderer.GetComponent<Outline>() == null)
                    {
                        SetSpecialMaterial(spriteRenderer, specialMaterial);
                    }
                }
            }
        }

        private bool IsAddedToMap(LevelMap levelMap)
        {
            // True once every covered cell has an element for the entity.
            return GetCellElements(levelMap) != null;
        }

        protected List<SpriteRenderer> FindSpriteRenderers(LevelMap levelMap)
        {
            List<SpriteRenderer> result = new List<SpriteRenderer>();
            CellElement[][] cellElements = GetCellElements(levelMap);
            for(int i = 0; i < cellElements.Length; i++)
            {
                for(int j = 0; j < cellElements[i].Length; j++)
                {
                    CellElement cellElement = cellElements[i][j];
                    if(cellElement != null)
                    {
                        for(int k = 0; k < cellElement.transform.childCount; k++)
                        {
                            // Each child adds its own and its nested sprites, inactive ones
                            // included, as AddSpriteCommon set them up; a child with none adds none.
                            result.AddAll(cellElement.transform.GetChild(k).GetComponentsInChildren<SpriteRenderer>(true));
                        }
                    }
                }
            }
            return result;
        }

        private Dictionary<SpriteRenderer, float> originalAlphas = new Dictionary<SpriteRenderer, float>();

        private void UpdateAlpha(SpriteRenderer spriteRenderer)
        {

            float originalAlpha;
            // A renderer with no recorded alpha counts as 1 and takes the entity alpha directly. A
            // sprite recorded at 0.5 under Alpha 0.4 ends at 0.2.
            if(!originalAlphas.TryGetValue(spriteRenderer, out originalAlpha)) originalAlpha = 1;
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b,
                Alpha * originalAlpha);
        }

        private void OnFadeInCompleted()
        {
            onFadeInCompleted.Invoke();
        }

        private void SetSpecialMaterial(SpriteRenderer spriteRenderer, Material specialMaterial)
        {
            spriteRenderer.material = specialMaterial;
        }

        /// <summary>
        /// Prefab y plus dy of the most recently added game object sprite, before water or altitude
        /// adjustment.
        /// </summary>
        private float addedSpriteBaseY;
    }
}
