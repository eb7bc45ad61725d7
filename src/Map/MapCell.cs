/*
 * A single map tile. It stores its grid coordinates i and j and its altitude, and places itself
 * through MapUtility. It holds CellElement children for the entities that occupy it, and it
 * forwards Unity pointer events to the enclosing LevelMap, which passes them on to listeners.
 * Changing Altitude moves the cell and tells every occupying entity.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalmeria.Map
{
    [DisallowMultipleComponent]
    public class MapCell : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IDragHandler
    {
        /// <summary>
        /// A cell is a diamond 88 by 44 units; FLOOR_HEIGHT is the vertical step per floor that
        /// MapEntity.SetFirstFloor uses.
        /// </summary>
        public const float CELL_WIDTH = 88f;
        public const float CELL_HEIGHT = 44f;
        public const float FLOOR_HEIGHT = 66f;

        private bool isHoldForInteraction;


        /// <summary>
        /// Serialized so that the coordinates survive scene saving; they are assigned only through
        /// Init.
        /// </summary>
        [SerializeField]
        private int i;
        [SerializeField]
        private int j;
        [SerializeField]
        private int altitude;

        private LevelMap levelMap;


        void Awake()
        {
        }

        void Start()
        {
        }

        public void Init(int i, int j, int altitude)
        {
            this.i = i;
            this.j = j;
            this.altitude = altitude;
            // The position is derived from all three values, so it is refreshed once they are all
            // set.
            this.UpdatePosition();
        }

        public int I { get { return this.i; } }
        public int J { get { return this.j; } }
        public int Altitude
        {
            get
            {
                return this.altitude;
            }
            set
            {
                // The cell is moved first, so entities that are notified afterwards see the new
                // position. Only active CellElement children are notified.
                this.altitude = value;
                this.UpdatePosition();
                CellElement[] cellElements = this.GetComponentsInChildren<CellElement>();
                foreach (CellElement cellElement in cellElements)
                {
                    cellElement.MapEntity.CellAltitudeChanged(this);
                }
            }
        }

        /// <summary>
        /// If true, the Cell is hold for an Interaction. Any Villager that must interact with this Cell will wait until it is released
        /// </summary>
        public bool IsHoldForInteraction
        {
            get
            {
                return this.isHoldForInteraction;
            }
            set
            {
                this.isHoldForInteraction = value;
            }
        }

        public void UpdatePosition()
        {
            this.transform.localPosition = MapUtility.CellPositionToTransformPosition(this.i, this.j, this.altitude);
        }

        /// <summary>
        /// Cells whose i+j is equal share a screen row, since the layout puts y at −(i+j)·22. For
        /// example, (2,3) and (4,1) both give 5.
        /// </summary>
        public int GetCellLineIndex()
        {
            return this.I + this.J;
        }

        public CellElement[] ListElements()
        {
            return this.GetComponentsInChildren<CellElement>();
        }

        /// <summary>
        /// A linear search over the active elements that returns the first one owned by mapEntity,
        /// or null when the entity has none here.
        /// </summary>
        public CellElement GetElementFromEntity(MapEntity mapEntity)
        {
            CellElement[] cellElements = this.ListElements();
            foreach (CellElement cellElement in cellElements)
            {
                if (cellElement.MapEntity == mapEntity)
                    return cellElement;
            }
            return null;
        }

        private LevelMap LevelMap
        {
            get
            {
                // The LevelMap is looked up lazily and cached. Unity's null check repeats the
                // lookup if the cached map has been destroyed.
                if (this.levelMap == null)
                    this.levelMap = this.GetComponentInParent<LevelMap>();
                return this.levelMap;
            }
        }

        #region Pointer interfaces

        /// <summary>
        /// These handlers fire only when Unity's event system can raycast this cell's GameObject;
        /// each one forwards the event to LevelMap.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            this.LevelMap.MouseDownOnCell(this, eventData.button);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            this.LevelMap.MouseUpOnCell(this, eventData.button);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            this.LevelMap.MouseEnterCell(this);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            this.LevelMap.MouseExitCell(this);
        }

        public void OnDrag(PointerEventData eventData)
        {
            this.LevelMap.MouseDragOnCell(this, eventData.delta);
        }
        #endregion Pointer interfaces

        public Vector2I Position { get { return new Vector2I(this.I, this.J); } }
    }
}
