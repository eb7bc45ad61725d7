/*
 * Runs a tornado storm. Execute spawns a tornado entity on a random cell in a ring around the map
 * centre, builds a zigzag path of axis-aligned segments that heads in toward the centre and then
 * back out, and gives that path to the entity's MovingOnGround component. On each position update,
 * the tornado damages the buildings on its cell once each and knocks down or fades out entities
 * marked DestroyedByTornado, appending icons to the lists the caller passed in. When the path
 * ends, the tornado plays its disappear animation, the sound and camera follow stop, map
 * interaction is restored and the caller's callback runs.
 */
using DG.Tweening;
using FMODUnity;
using Jalmeria.Map;
using Jalmeria.Map.Animation;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.Storm
{
    public class Tornado : AbstractStorm
    {
        public MapEntity tornadoEntityPrefab;
        [EventRef]
        public string sound;
        /// <summary>
        /// Sound instance started in Execute and stopped with a fade-out in OnDestinationReached.
        /// </summary>
        private FMOD.Studio.EventInstance tornadoSoundInstance;

        /// <summary>
        /// Damage dealt before subtracting a building's wind resistance; GetStrength also reports
        /// it and it is passed as the strength of falls.
        /// </summary>
        public int windDamage = 4;
        /// <summary>
        /// Bounds for the start radius, as fractions of half the map size; startPosMaxD also sets
        /// the outward limit in GetPath.
        /// </summary>
        public float startPosMinD = 0.6f;
        public float startPosMaxD = 0.8f;
        /// <summary>
        /// Bounds for the total cells the path may cover; drawn with the int Random.Range, so the
        /// max is exclusive (20..24 with these values).
        /// </summary>
        public int minDuration = 20;
        public int maxDuration = 25;
        /// <summary>
        /// Segment length bounds, also max-exclusive: 3..5 cells by default.
        /// </summary>
        public int segmentMinLength = 3;
        public int segmentMaxLength = 6;
        /// <summary>
        /// Fraction of the map size giving the radius of the central zone, where the tornado turns
        /// back outward.
        /// </summary>
        public float centerZoneRadius = 0.2f;
        public float disappearTime = 1;
        public float destroyedEntitiesFadeOutDuration = 0.25f;

        private TweenCallback callback;
        /// <summary>
        /// Both lists belong to the caller; this class only appends to them.
        /// </summary>
        private List<Sprite> damagedBuildingIcons;
        private List<Sprite> destroyedBuildingIcons;
        private static readonly Vector2I[] DIRECTION_VECTORS = { new Vector2I(1, 0), new Vector2I(0, 1), new Vector2I(-1, 0), new Vector2I(0, -1) };
        private LevelMap levelMap;
        private MapEntity tornadoEntity;
        /// <summary>
        /// Budget consumed by GetPath; each segment subtracts its full length, so the last segment
        /// can overshoot the budget.
        /// </summary>
        private int cellsToTravel;
        private MovingOnGround movingOnGround;
        /// <summary>
        /// Buildings already hit, so that each one is damaged at most once per tornado.
        /// </summary>
        private List<Building.Building> affectedBuildings;

        public override void Execute(TweenCallback callback, List<Sprite> damagedBuildingIcons, List<Sprite> destroyedBuildingIcons)
        {
            // Map interaction stays blocked until OnDestinationReached re-enables it.
            InteractionManager.Instance.SetMapInteractionPermitted(false);
            this.callback = callback;
            this.damagedBuildingIcons = damagedBuildingIcons;
            this.destroyedBuildingIcons = destroyedBuildingIcons;
            affectedBuildings = new List<Building.Building>();
            // levelMap must be set before GetStartPos, which reads its size, and the entity's
            // position must be set before GetPath, which starts from it.
            levelMap = Village.Village.Instance.levelMap;
            cellsToTravel = Random.Range(minDuration, maxDuration);
            tornadoEntity = Instantiate(tornadoEntityPrefab);
            tornadoEntity.positionOnMap = GetStartPos();
            levelMap.AddEntity(tornadoEntity, true);
            movingOnGround = tornadoEntity.GetComponent<MovingOnGround>();
            movingOnGround.path = GetPath().ToArray();
            movingOnGround.destinationReachedListeners += OnDestinationReached;
            movingOnGround.positionUpdatedListeners += OnPositionUpdated;
            MainCamera.Instance.FollowedMapEntity = tornadoEntity;
            tornadoSoundInstance = RuntimeManager.CreateInstance(sound);
            tornadoSoundInstance.start();
        }

        public override string GetStormTypeLangKey()
        {
            return Localization.LocalizationManager.Instance.GetKey("Tornado", Localization.LocalizationManager.TranslationCateg.StormType);
        }

        public override int GetStrength()
        {
            return windDamage;
        }

        /// <summary>
        /// Picks a uniform random angle and a radius of startPosMinD..startPosMaxD times half the
        /// map size, then truncates to cell coordinates. With size 50 the centre is (25,25) and r
        /// lies in 15..20, so angle 0 with r 15 gives (40,25).
        /// </summary>
        private Vector2I GetStartPos()
        {
            float angle = Random.Range(0f, Mathf.PI * 2);
            float r = Random.Range(startPosMinD, startPosMaxD) * levelMap.size / 2;
            return new Vector2I(
                (int)(levelMap.size / 2 + Mathf.Cos(angle) * r),
                (int)(levelMap.size / 2 + Mathf.Sin(angle) * r)
            );
        }

        /// <summary>
        /// Builds a polyline of corner cells in two phases. The first moves toward the centre until
        /// DistanceSquare drops below the central zone's squared radius. The second moves away
        /// until it exceeds maxDSquare. Either phase also stops when cellsToTravel runs out, and
        /// nothing follows the second phase, so the path ends there.
        /// </summary>
        private List<Vector2I> GetPath()
        {
            var path = new List<Vector2I>();
            bool goingTowardsCenter = true;
            var centerPos = new Vector2I(levelMap.size / 2, levelMap.size / 2);
            var currentPos = tornadoEntity.positionOnMap;
            path.Add(currentPos);
            float currentD = centerPos.DistanceSquare(currentPos);
            // With size 50 and radius 0.2 this is (50*0.2)^2 = 100, so the zone covers cells
            // within 10 of the centre; maxDSquare below is (50*0.8)^2 = 1600.
            float centerZoneDSquare = levelMap.size * centerZoneRadius * levelMap.size * centerZoneRadius;
            // (0,0) means there is no previous direction, so FindDirection excludes nothing on the
            // first segment.
            var lastDirection = new Vector2I(0, 0);
            float maxDSquare = levelMap.size * startPosMaxD * levelMap.size * startPosMaxD;
            while (goingTowardsCenter && cellsToTravel > 0)
            {
                lastDirection = FindDirection(currentPos, currentD, centerPos, goingTowardsCenter, lastDirection);
                int segmentLength = Random.Range(segmentMinLength, segmentMaxLength);
                // The direction is judged on a one-cell step but applied to the whole segment, so
                // a segment can carry past the centre.
                currentPos += lastDirection * segmentLength;
                currentD = centerPos.DistanceSquare(currentPos);
                path.Add(currentPos);
                cellsToTravel -= segmentLength;
                if (currentD < centerZoneDSquare)
                {
                    goingTowardsCenter = false;
                }
            }
            while (!goingTowardsCenter && cellsToTravel > 0)
            {
                lastDirection = FindDirection(currentPos, currentD, centerPos, goingTowardsCenter, lastDirection);
                int segmentLength = Random.Range(segmentMinLength, segmentMaxLength);
                currentPos += lastDirection * segmentLength;
                currentD = centerPos.DistanceSquare(currentPos);
                path.Add(currentPos);
                cellsToTravel -= segmentLength;
                if (currentD > maxDSquare)
                {
                    goingTowardsCenter = true;
                }
            }
            return path;
        }

        /// <summary>
        /// Tries the four axis directions in random order without replacement and skips the reverse
        /// of the last one. It returns the first direction whose one-step move lowers
        /// DistanceSquare (toward the centre) or raises it (outward). If none qualifies, it keeps
        /// lastDirection.
        /// </summary>
        private Vector2I FindDirection(Vector2I currentPos, float currentD, Vector2I centerPos, bool goingTowardsCenter, Vector2I lastDirection)
        {
            List<Vector2I> directionVectors = Utility.ArrayToList(DIRECTION_VECTORS);
            while (directionVectors.Count > 0)
            {
                int i = Random.Range(0, directionVectors.Count);
                Vector2I directionVector = directionVectors[i];
                directionVectors.RemoveAt(i);
                if (directionVector != -lastDirection)
                {
                    float d = centerPos.DistanceSquare(currentPos + directionVector);
                    if (goingTowardsCenter ? d < currentD : d > currentD)
                    {
                        return directionVector;
                    }
                }
            }
            return lastDirection;
        }

        /// <summary>
        /// The callback runs immediately, before RemoveEntity clears the entity from the map.
        /// </summary>
        private void OnDestinationReached()
        {
            movingOnGround.Stop();
            MapUtility.GetElementFromEntity(levelMap.GetCell(tornadoEntity.positionOnMap), tornadoEntity).GetComponentInChildren<Animator>().SetTrigger("disappear");
            // Invoke finds the method by its name string, so renaming RemoveEntity breaks the
            // removal.
            Invoke("RemoveEntity", disappearTime);
            MainCamera.Instance.StopFollowingMapEntity();
            tornadoSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            InteractionManager.Instance.SetMapInteractionPermitted(true);
            callback();
        }

        private void RemoveEntity()
        {
            levelMap.RemoveEntity(tornadoEntity, true);
        }

        /// <summary>
        /// Runs on every position update, against all entities on the tornado's current cell.
        /// </summary>
        private void OnPositionUpdated()
        {
            var affectedEntities = MapUtility.ListEntitiesOnCell(levelMap.GetCell(tornadoEntity.positionOnMap));
            foreach (var entity in affectedEntities)
            {
                if (entity is Building.Building)
                {
                    var building = entity as Building.Building;
                    // A windResistance of -1 makes a building immune. Example: windDamage 4 with
                    // resistance 1 gives damage 3, and a building at structure 2 drops to 0, turns
                    // to rubble and adds its icon to both lists.
                    if (building.buildingProcess.windResistance != -1 && !affectedBuildings.Contains(building))
                    {
                        // affect this building with the storm, only once though
                        affectedBuildings.Add(building);
                        int damage = Mathf.Max(0, windDamage - building.buildingProcess.windResistance);
                        if (damage > 0)
                        {
                            building.CurrentStructure = Mathf.Max(0, building.CurrentStructure - damage);
                            damagedBuildingIcons.Add(building.icon);
                            if (building.CurrentStructure == 0)
                            {
                                BuildingUtility.TurnToRubble(building, levelMap);
                                destroyedBuildingIcons.Add(building.icon);
                            }
                        }
                    }
                }
                else if (entity.GetComponent<DestroyedByTornado>() != null)
                {
                    var fallable = entity.GetComponent<Fallable>();
                    if (fallable != null)
                    {
                        // fall entity
                        Utility.Fall(fallable, GetFallableDirection(), windDamage);
                    }
                    else
                    {
                        MapUtility.RemoveMapEntityWithFadeOut(entity, levelMap, true, destroyedEntitiesFadeOutDuration);
                    }
                }
            }
        }

        /// <summary>
        /// Returns 1 when the tornado moves along +x or -y, and -1 otherwise.
        /// </summary>
        private int GetFallableDirection()
        {
            var currentDirection = movingOnGround.CurrentDirection;
            return currentDirection.x == 1 || currentDirection.y == -1 ? 1 : -1;
        }
    }
}
