/*
 * A map entity that swims around a closed loop of waypoints, using the same cell-by-cell scheme as
 * MovingOnGround but applied to itself. It moves in the LevelMap one cell at a time and offsets
 * its own cell element in between. Go must run, directly or via goOnStart, before Update moves
 * anything. Each finished section advances the waypoint index, wrapping to 0, and asks
 * fishRenderer to update.
 */
namespace Jalmeria.Map
{
    using Attribute;
    using Jalmeria.Map;
    using UnityEngine;

    public class Fish : MapEntity
    {
        private CellElement cellElement;
        private LevelMap levelMap;
        public Vector2I[] path;
        public int currentSectionIndex;
        public Renderer.FishRenderer fishRenderer;

        public bool useRelativePath;
        public bool goOnStart;
        public float speed;

        private float travelledDistance;
        private bool going;

        [FieldToSave]
        public Vector2I basePosition;
        [FieldToSave]
        public bool autosetBasePosition = true;

        public Vector2I CurrentDirection
        {
            get
            {
                // Adjacent waypoints must share a row or column, since a section ends only when
                // the fish lands exactly on its end cell.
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
                // The last index wraps to path[0], so a 3-point path swims 0→1, 1→2, 2→0 and
                // repeats.
                if (useRelativePath)
                    return (currentSectionIndex == path.Length - 1 ? path[0] : path[currentSectionIndex + 1]) + basePosition;
                return currentSectionIndex == path.Length - 1 ? path[0] : path[currentSectionIndex + 1];
            }
        }

        void Awake()
        {
            // The base is taken from the spawn cell only while the flag is set; the flag is then
            // cleared.
            if (autosetBasePosition)
            {
                basePosition = this.positionOnMap;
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
                // A positive step slides from 0 to 1 and then moves to the next cell. A negative
                // or zero step moves first and counts down. This is the opposite of
                // MovingOnGround's split.
                if (direction.x > 0 || direction.y > 0)
                {
                    travelledDistance += Time.deltaTime * speed;
                    // Speed is in cells per second: at speed 3 and 0.5 s, the fish moves one cell
                    // and 0.5 remains, drawn half a cell toward the next. At a section end the
                    // reset to 0 ends the loop, so the new direction is read on the next frame.
                    while (travelledDistance >= 1)
                    {
                        travelledDistance -= 1;
                        UpdatePosition(this.positionOnMap + direction);
                        if (this.positionOnMap.Equals(currentSectionEnd))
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
                    // Starting from 0, the first subtraction goes negative, so the fish moves into
                    // the next cell at once. It is then drawn back toward where it came from, and
                    // the offset shrinks as the distance falls to 0.
                    while (travelledDistance < 0)
                    {
                        if (this.positionOnMap.Equals(currentSectionEnd))
                        {
                            travelledDistance = 0;
                            CurrentSectionFinished();
                        }
                        else
                        {
                            travelledDistance += 1;
                            UpdatePosition(this.positionOnMap + direction);
                        }
                    }
                    cellElement.transform.localPosition = -travelledDistance * transformDirection;
                }
            }
        }

        void CurrentSectionFinished()
        {
            currentSectionIndex++;
            if (currentSectionIndex == path.Length)
                currentSectionIndex = 0;

            // The renderer update runs after the index has moved on to the next section.
            fishRenderer.UpdateRenderer(this.LevelMap);
        }

        void UpdateCellElement()
        {
            cellElement = MapUtility.GetElementFromEntity(LevelMap.GetCell(this.positionOnMap), this);
        }

        LevelMap LevelMap
        {
            get
            {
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

        private void UpdatePosition(Vector2I newPos)
        {
            // The fish is taken off the map, repositioned and added back, so it is stored under
            // its new cell; its cell element is then looked up in that cell.
            LevelMap.RemoveEntityFromMap(this);
            this.positionOnMap = newPos;
            LevelMap.AddEntityToMap(this);
            UpdateCellElement();
        }
    }
}
