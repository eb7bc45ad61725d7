/*
 * Holds a square map of size by size cells under a child named "Cells", stored as columns of cells
 * indexed by i and then j, and the map's entities under a child named "Entities". Placing an
 * entity creates one CellElement in each cell of its footprint and then attaches its
 * MapEntityRenderer; removing an entity destroys those elements and detaches the renderer.
 * Altitude queries compare a cell with a neighbour through a fixed table of direction offsets.
 * Pointer events from the cells are forwarded to registered listeners, whose list is created in
 * Awake, so listeners must be added after Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalmeria.Map.Renderer;
using Jalmeria.Map;
using ExposeProperty;
using UnityEngine.EventSystems;

namespace Jalmeria.Map
{
    [DisallowMultipleComponent]
    public class LevelMap : ExposableMonobehaviour
    {
        public int size;
        public string mapName;

        [SerializeField, HideInInspector]
        private bool disableElementColliders;

        /// <summary>
        /// Returned by GetAltDiff whenever the neighbour lies off the map, so an edge counts as a
        /// difference of 90.
        /// </summary>
        public const int ALT_DIFF_AT_BORDERS = 90;

        /// <summary>
        /// Null until Awake; AddListener and the Mouse methods fail before then.
        /// </summary>
        private List<LevelMapListener> listeners;

        [ExposeProperty]
        public bool DisableElementColliders
        {
            get
            {
                return disableElementColliders;
            }
            set
            {
                // Acts only on a real change. Only active colliders are found, and colliders on
                // MapCell objects are left untouched, so only the colliders of entity elements are
                // toggled.
                if(disableElementColliders != value)
                {
                    disableElementColliders = value;
                    Collider2D[] colliders = this.GetComponentsInChildren<Collider2D>();
                    foreach(Collider2D collider in colliders)
                    {
                        MapCell mapCell = collider.GetComponent<MapCell>();
                        if(mapCell == null)
                        {
                            collider.enabled = !disableElementColliders;
                        }
                    }
                }
            }
        }

        void Awake()
        {
            this.listeners = new List<LevelMapListener>();
        }

        void Start()
        {
        }

        public enum Direction
        {
            N, S, E, W, NW, SW, NE, SE
        }

        /// <summary>
        /// Looked up by name on each access; the result is null if no child is named "Cells".
        /// </summary>
        public Transform Cells
        {
            get
            {
                return this.transform.Find("Cells");
            }
        }

        public bool CellExists(Vector2I position)
        {
            return this.CellExists(position.x, position.y);
        }

        public bool CellExists(int i, int j)
        {
            // Valid indices run from 0 to size−1 on both axes. For size 10, (9,0) exists and
            // (10,0) does not.
            return i >= 0 && j >= 0 && i < this.size && j < this.size;
        }

        public MapCell GetCellIfPossible(Vector2I position)
        {
            return this.GetCellIfPossible(position.x, position.y);
        }

        /// <summary>
        /// The same bounds test as CellExists, returning null instead of throwing for cells off the
        /// map.
        /// </summary>
        public MapCell GetCellIfPossible(int i, int j)
        {
            if (i < 0 || j < 0 || i >= this.size || j >= this.size)
                return null;
            return this.GetCell(i, j);
        }

        public MapCell GetCell(int i, int j)
        {
            // Expects Cells to hold columns in i order, each with its cells in j order; there is
            // no bounds check, so an index off the map throws.
            return this.Cells.GetChild(i).GetChild(j).GetComponent<MapCell>();
        }

        public MapCell GetCell(Vector2I position)
        {
            return this.GetCell(position.x, position.y);
        }

        public void AddEntity(MapEntity entity, int i, int j, bool addEntityToParent)
        {
            // The position must be set before placement because AddEntityToMap reads positionOnMap
            // to choose the cells.
            entity.positionOnMap.x = i;
            entity.positionOnMap.y = j;
            this.AddEntity(entity, addEntityToParent);
        }

        public void AddEntity(MapEntity entity, bool addEntityToParent)
        {
            // With worldPositionStays set to false, the entity keeps its local transform under
            // Entities.
            if (addEntityToParent)
                entity.transform.SetParent(this.GetEntitiesParent(), false);
            this.AddEntityToMap(entity);
        }

        public void AddEntityToMap(MapEntity entity)
        {
            MapEntityRenderer mapEntityRenderer = entity.GetComponent<MapEntityRenderer>();
            // One element is created for each footprint cell, from positionOnMap up to
            // positionOnMap + (Width−1, Height−1). For example, an entity at (3,4) with a 2 by 1
            // model gets elements in cells (3,4) and (4,4). Cells are not bounds-checked, so the
            // footprint has to fit on the map.
            for (int i = 0; i < entity.physicsModel.Width; ++i)
            {
                for (int j = 0; j < entity.physicsModel.Height; ++j)
                {
                    GameObject cellElementObject = new GameObject(entity.gameObject.name);
                    CellElement cellElement = cellElementObject.AddComponent<CellElement>();
                    cellElement.MapEntity = entity;
                    cellElementObject.transform.SetParent(this.GetCell(entity.positionOnMap.x + i, entity.positionOnMap.y + j).transform, false);
                    // A flipped renderer mirrors each element by negating its x scale.
                    if(mapEntityRenderer != null && mapEntityRenderer.flipX)
                    {
                        Vector3 scale = cellElement.transform.localScale;
                        cellElement.transform.localScale = new Vector3(scale.x * -1, scale.y, scale.z);
                    }
                }
            }
            if(mapEntityRenderer != null)
            {
                // The renderer is attached only after every footprint cell holds its element.
                mapEntityRenderer.AddToMap(this);
                // The DisableElementColliders setter only changes colliders that exist when it
                // runs, so colliders under newly placed elements are disabled here to match the
                // flag.
                if(this.disableElementColliders)
                {
                    CellElement[][] cellElements = mapEntityRenderer.GetCellElements(this);
                    foreach(CellElement[] cellElementLine in cellElements)
                    {
                        foreach(CellElement cellElement in cellElementLine)
                        {
                            Collider2D[] colliders = cellElement.GetComponentsInChildren<Collider2D>();
                            foreach(Collider2D collider in colliders)
                            {
                                collider.enabled = false;
                            }
                        }
                    }
                }
            }
        }

        public Transform GetEntitiesParent()
        {
            return this.transform.Find("Entities");
        }

        public MapEntity[] GetEntities()
        {
            return this.GetEntitiesParent().GetComponentsInChildren<MapEntity>();
        }

        public void RemoveEntity(MapEntity entity, bool destroyEntity)
        {
            this.RemoveEntityFromMap(entity);
            if (destroyEntity)
            {
                // MarkedForDestroy is set before the GameObject is handed to Utility.Destroy, so
                // code that still holds the entity can tell that it is being removed.
                entity.MarkedForDestroy = true;
                Utility.Destroy(entity.gameObject);
            }
        }

        public void RemoveEntityFromMap(MapEntity entity)
        {
            // Destroys the element this entity holds in each footprint cell; a cell without one is
            // skipped.
            for (int i = 0; i < entity.physicsModel.Width; ++i)
            {
                for (int j = 0; j < entity.physicsModel.Height; ++j)
                {
                    CellElement cellElement = this.GetCell(entity.positionOnMap.x + i, entity.positionOnMap.y + j).GetElementFromEntity(entity);
                    if (cellElement != null)
                        Utility.Destroy(cellElement.gameObject);
                }
            }
            // Unity's overloaded equality reports a destroyed entity as null; in that case the
            // renderer step is skipped.
            if (entity == null)
            {
                Debug.Log("Entity to remove has been manually deleted");
                return;
            }
            MapEntityRenderer renderer = entity.GetComponent<MapEntityRenderer>();
            if (renderer != null)
                renderer.RemoveFromMap(this);
        }

        public void MoveEntityOnMap(MapEntity entity, Vector2I newPosition)
        {
            // Only the element in the anchor cell at the old positionOnMap is moved to the new
            // cell, and then the renderer refreshes. A missing element or a missing
            // MapEntityRenderer throws NullReferenceException.
            CellElement cellElement = this.GetCell(entity.positionOnMap).GetElementFromEntity(entity);
            entity.positionOnMap = newPosition;
            cellElement.transform.SetParent(this.GetCell(newPosition).transform, false);
            entity.GetComponent<MapEntityRenderer>().UpdateSprites(this);
        }

        public int GetMaxAltDiff(Vector2I basePosition, Direction[] directions)
        {
            // The nullable value shows whether any direction has been seen. For differences 3, −2
            // and 90 the result is 90. An empty array leaves it null, and reading .Value throws
            // InvalidOperationException.
            int? max = null;
            foreach (Direction direction in directions)
            {
                int diff = this.GetAltDiff(basePosition, direction);
                if (max == null || max < diff)
                    max = diff;
            }
            return max.Value;
        }

        public int GetAltDiff(Vector2I basePosition, Direction direction)
        {
            // The result is the base altitude minus the neighbour's altitude, positive when the
            // base is higher: base 5 and neighbour 2 give 3. Only the neighbour is bounds-checked.
            Vector2I compare = basePosition + DirectionToVector(direction);
            if (compare.x < 0 || compare.y < 0 || compare.x >= this.size || compare.y >= this.size)
                return ALT_DIFF_AT_BORDERS;
            return this.GetCell(basePosition).Altitude - this.GetCell(compare).Altitude;
        }

        /// <summary>
        /// Under the layout of MultiCellRendererGraphics.GetLocalPosition, N (−1,−1) moves 0 across
        /// and 44 up on screen, E (1,−1) moves 88 right and 0 vertically, S moves straight down and
        /// W moves left. The diagonals change only one index.
        /// </summary>
        public static Vector2I DirectionToVector(Direction direction)
        {
            switch (direction)
            {
                case Direction.N:
                    return new Vector2I(-1, -1);
                case Direction.NE:
                    return new Vector2I(0, -1);
                case Direction.E:
                    return new Vector2I(1, -1);
                case Direction.SE:
                    return new Vector2I(1, 0);
                case Direction.S:
                    return new Vector2I(1, 1);
                case Direction.SW:
                    return new Vector2I(0, 1);
                case Direction.W:
                    return new Vector2I(-1, 1);
                case Direction.NW:
                    return new Vector2I(-1, 0);
                default:
                    // Reached only for values outside the enum; it gives a zero offset, so the
                    // cell is compared with itself.
                    return new Vector2I(0, 0);
            }
        }



        /// <summary>
        /// Each Mouse method calls the listeners in the order they were registered. Adding or
        /// removing a listener from inside a callback changes the list during the foreach and
        /// throws InvalidOperationException.
        /// </summary>
        public void MouseEnterCell(MapCell cell)
        {
            foreach (LevelMapListener listener in listeners)
            {
                listener.MouseEnterCell(cell);
            }
        }

        public void MouseExitCell(MapCell cell)
        {
            foreach (LevelMapListener listener in listeners)
            {
                listener.MouseExitCell(cell);
            }
        }

        public void MouseDownOnCell(MapCell cell, PointerEventData.InputButton button)
        {
            foreach (LevelMapListener listener in listeners)
            {
                listener.MouseDownOnCell(cell, button);
            }
        }

        public void MouseUpOnCell(MapCell cell, PointerEventData.InputButton button)
        {
            foreach (LevelMapListener listener in listeners)
            {
                listener.MouseUpOnCell(cell, button);
            }
        }

        public void MouseDragOnCell(MapCell cell, Vector2 delta)
        {
            foreach (LevelMapListener listener in listeners)
            {
                listener.MouseDragOnCell(cell, delta);
            }
        }

        public void AddListener(LevelMapListener listener)
        {
            // Duplicates are allowed; a listener added twice receives every event twice, and each
            // RemoveListener call removes only one occurrence.
            listeners.Add(listener);
        }

        public void RemoveListener(LevelMapListener listener)
        {
            listeners.Remove(listener);
        }

        /// <summary>
        /// Removes every active entity and destroys each one; inactive ones are not found.
        /// </summary>
        public void RemoveAllEntities()
        {
            // The array is a snapshot, so destroying entities inside the loop does not disturb the
            // iteration.
            MapEntity[] entities = this.GetEntities();
            foreach(MapEntity entity in entities)
            {
                this.RemoveEntity(entity, true);
            }
        }

        public void AddEntities(MapEntity[] entities)
        {
            foreach(MapEntity entity in entities)
            {
                // Each entity is re-parented under Entities and placed at the positionOnMap it
                // already holds.
                this.AddEntity(entity, true);
            }
        }

        public T[] ListMapEntitiesWithComponent<T>(bool includeInactive = false)
        {
            // Searches only under Entities; inactive objects are skipped unless includeInactive is
            // true.
            return this.GetEntitiesParent().GetComponentsInChildren<T>(includeInactive);
        }

        public void ReplaceEntity(MapEntity oldEntity, MapEntity newEntity)
        {
            // The anchor is copied before the old entity is removed, so the new entity takes the
            // same anchor cell, although its footprint may differ.
            newEntity.positionOnMap = oldEntity.positionOnMap;
            this.RemoveEntity(oldEntity, true);
            this.AddEntity(newEntity, true);            
        }
    }
}
