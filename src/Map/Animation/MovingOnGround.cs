/*
 * Walks a map entity cell by cell around a closed loop of waypoints. It moves the entity in the
 * LevelMap one cell at a time and slides its cell element in between, so the motion looks smooth.
 * Go must be called, directly or through goOnStart, before Update does anything, because it caches
 * the cell element that Update offsets. Waypoints are absolute or relative to basePosition, and
 * listeners hear each cell move and each arrival at the last waypoint.
 */
namespace Jalmeria.Map.Animation
{
    using Attribute;
    using Jalmeria.Map;
    using UnityEngine;

    [DisallowMultipleComponent]
    public class MovingOnGround : MonoBehaviour
    {
        private CellElement cellElement;
        private LevelMap levelMap;
        public Vector2I[] path;
        public int currentSectionIndex;

        public bool useRelativePath;
        public bool goOnStart;
        public float speed;

        public OnDestinationReached destinationReachedListeners;
        public OnPositionUpdated positionUpdatedListeners;

        private float travelledDistance;
        private bool going;

        private MapEntity mapEntity;

        [FieldToSave]
        public Vector2I basePosition;
        [FieldToSave]
        public bool autosetBasePosition = true;

        public Vector2I CurrentDirection
        {
            get
            {
                // Adjacent waypoints must share a row or column. The entity steps by this
                // normalized direction, and a section ends only when it lands exactly on the end
                // cell.
                Vector2I res = CurrentSectionEnd - CurrentSectionStart;
                res.Normalize();
                return res;
            }
        }

        public Vector2I CurrentSectionStart
        {
            get
            {
                if (useRelativePath)
                    return path[currentSectionIndex] + basePosition;
                return path[currentSectionIndex];
            }
        }

        public Vector2I CurrentSectionEnd
        {
            get
            {
                // The last index wraps to path[0], so a 3-point path runs sections 0→1, 1→2 and
                // 2→0.
                if (useRelativePath)
                    return (currentSectionIndex == path.Length - 1 ? path[0] : path[currentSectionIndex + 1]) + basePosition;
                return currentSectionIndex == path.Length - 1 ? path[0] : path[currentSectionIndex + 1];
            }
        }

        public delegate void OnDestinationReached();
        public delegate void OnPositionUpdated();

        void Awake()
        {
            mapEntity = GetComponent<MapEntity>();

            // The base is taken from the spawn cell only while the flag is set; the flag is then
            // cleared so it is not taken again.
            if (autosetBasePosition)
            {
                basePosition = mapEntity.positionOnMap;
                autosetBasePosition = false;
            }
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
                Vector2I direction = CurrentDirection;
                Vector2I currentSectionEnd = CurrentSectionEnd;
                Vector2 transformDirection = MapUtility.CellPositionToTransformPosition(direction.x, direction.y);
                // For a negative step the entity slides from its cell up to 1 cell toward the
                // next one and only then moves there. A positive step moves to the next cell first
                // and counts down from 1 cell back to 0. Either way the sprite stays offset on the
                // drawing side.
                if (direction.x < 0 || direction.y < 0)
                {
                    travelledDistance += Time.deltaTime * speed;
                    // The loop moves several cells in one long frame. Resetting to 0 at a section
                    // end stops it, so the next section's direction is read on the next frame.
                    while (travelledDistance >= 1)
                    {
                        travelledDistance -= 1;
                        UpdatePosition(this.mapEntity.positionOnMap + direction);
                        if (this.mapEntity.positionOnMap.Equals(currentSectionEnd))
                        {
                            travelledDistance = 0;
                            CurrentSectionFinished();
                        }
                    }
                    cellElement.transform.localPosition = travelledDistance * transformDirection;
                }
                else
                {
                    travelledDistance -= Time.deltaTime * speed;
                    // Starting from 0, the first subtraction goes negative, so the entity moves to
                    // the next cell at once and the sprite is drawn back toward the previous one.
                    // At speed 2 and 0.1 s, -0.2 becomes 0.8 after the move, and the sprite sits
                    // 0.8 cell behind, shrinking to 0.
                    while (travelledDistance < 0)
                    {
                        if (this.mapEntity.positionOnMap.Equals(currentSectionEnd))
                        {
                            travelledDistance = 0;
                            CurrentSectionFinished();
                        }
                        else
                        {
                            travelledDistance += 1;
                            UpdatePosition(this.mapEntity.positionOnMap + direction);
                        }
                    }
                        cellElement.transform.localPosition = -travelledDistance * transformDirection;
                }
            }
        }

        void CurrentSectionFinished()
        {
            currentSectionIndex++;
            // Fires when the entity reaches the last waypoint, before the return leg: with 3
            // points, finishing section 1 makes the index 2. The wrap comes after, so finishing
            // the final section back to path[0] fires nothing.
            if (currentSectionIndex == path.Length - 1 && destinationReachedListeners != null)
                destinationReachedListeners();
            if (currentSectionIndex == path.Length)
                currentSectionIndex = 0;
        }

        void UpdateCellElement()
        {
            // The element belongs to the entity's current cell, so it is looked up again after
            // every move.
            cellElement = MapUtility.GetElementFromEntity(LevelMap.GetCell(this.mapEntity.positionOnMap), this.mapEntity);
        }

        LevelMap LevelMap
        {
            get
            {
                // Found once among the parents and then cached.
                if (levelMap == null)
                {
                    levelMap = GetComponentInParent<LevelMap>();
                }
                return levelMap;
            }
        }

        public void Go()
        {
            going = true;
            travelledDistance = 0;
            UpdateCellElement();
        }

        public void Stop()
        {
            // Leaves the cell element's offset where it was.
            going = false;
        }

        private void UpdatePosition(Vector2I newPos)
        {
            LevelMap.MoveEntityOnMap(this.mapEntity, newPos);
            // Refreshed right after the map move, because Update writes the sliding offset to this
            // element.
            UpdateCellElement();
            if (positionUpdatedListeners != null)
                positionUpdatedListeners();
        }
    }
}
