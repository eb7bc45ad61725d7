/*
 * Sends a map entity on one straight trip, cell by cell, from its current cell to destination,
 * sliding its cell element between cells and playing an FMOD sound while it moves. Arrival stops
 * the movement and the sound and raises onDestinationReached. startPos is captured in Awake, where
 * a relative destination is also resolved, and Reset puts the entity back on startPos.
 */
namespace Jalmeria.Map.Animation
{
    using Attribute;
    using FMOD.Studio;
    using FMODUnity;
    using UnityEngine;
    using UnityEngine.Events;

    [DisallowMultipleComponent]
    public class MovingOnWater : MonoBehaviour
    {
        private CellElement cellElement;
        private MapEntity mapEntity;
        private LevelMap levelMap;

        [FieldToSave]
        public Vector2I destination;
        public Vector2I relativeDestination;
        public bool useRelativeDestination;
        public bool goOnStart;
        public float speed;
        public UnityEvent onDestinationReached;
        [EventRef]
        public string movingSound;
        private EventInstance movingSoundInstance;

        private Vector2I mapCellDirection;
        private Vector2 transformDirection;
        private float travelledDistance;
        private bool going;

        [FieldToSave]
        public Vector2I startPos;

        void Awake()
        {
            mapEntity = GetComponent<MapEntity>();
            // Captured before any movement. With useRelativeDestination, destination is fixed
            // here, and later changes to relativeDestination are ignored.
            startPos = mapEntity.positionOnMap;
            if (useRelativeDestination)
                destination = startPos + relativeDestination;
        }

        void Start()
        {
            if (goOnStart)
                Go();
        }

        void Update()
        {
            if (going)
            {
                travelledDistance += Time.deltaTime * speed;
                // Several cells may pass in one long frame. On arrival the distance is reset to 0,
                // which ends the loop and leaves the element at offset 0.
                while (travelledDistance >= 1)
                {
                    travelledDistance -= 1;
                    // Each step uses the direction fixed by Go, so destination must not change
                    // during a trip unless Go is called again.
                    UpdatePosition(mapEntity.positionOnMap + mapCellDirection);
                    if (mapEntity.positionOnMap.Equals(destination))
                    {
                        travelledDistance = 0;
                        going = false;
                        movingSoundInstance.stop(STOP_MODE.ALLOWFADEOUT);
                        onDestinationReached.Invoke();
                    }
                }
                cellElement.transform.localPosition = travelledDistance * transformDirection;
            }
        }

        private void UpdatePosition(Vector2I newPos)
        {
            // The entity is taken off the map, repositioned and added back, so it is stored under
            // its new cell.
            LevelMap.RemoveEntityFromMap(mapEntity);
            mapEntity.positionOnMap = newPos;
            LevelMap.AddEntityToMap(mapEntity);
            UpdateCellElement();
        }

        public void Reset()
        {
            // Moves the entity straight to startPos in a single step.
            UpdatePosition(startPos);
        }

        public void Go()
        {
            // An empty event path plays no sound. The sound of a trip still going stops; each
            // instance is released as it starts, so it is freed once it has stopped.
            if (movingSound != string.Empty)
            {
                movingSoundInstance.stop(STOP_MODE.ALLOWFADEOUT);
                movingSoundInstance = RuntimeManager.CreateInstance(movingSound);
                movingSoundInstance.start();
                movingSoundInstance.release();
            }
            going = true;
            // The direction is taken from the current cell. destination must lie on a straight
            // grid line from it, or the entity never reaches it exactly.
            mapCellDirection = destination - mapEntity.positionOnMap;
            mapCellDirection.Normalize();
            transformDirection = MapUtility.CellPositionToTransformPosition(mapCellDirection.x, mapCellDirection.y);
            travelledDistance = 0;
            UpdateCellElement();
        }

        public void Go(MapCell cell)
        {
            this.destination = new Vector2I(cell.I, cell.J);
            Go();
        }

        void UpdateCellElement()
        {
            cellElement = MapUtility.GetElementFromEntity(LevelMap.GetCell(mapEntity.positionOnMap), mapEntity);
        }

        LevelMap LevelMap
        {
            get
            {
                if (levelMap == null)
                    levelMap = mapEntity.GetComponentInParent<LevelMap>();
                return levelMap;
            }
        }

        public void SetStartPos(Vector2I startPos)
        {
            // Only stores the value; the entity does not move until Reset.
            this.startPos = startPos;
        }
    }
}
