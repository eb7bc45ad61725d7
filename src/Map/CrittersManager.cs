/*
 * Spawns critters on the map at random times. InitPotentialPositions runs once the level map is
 * built. For each critter kind, it records every cell whose only element comes from the kind's
 * valid terrain prefab, then starts one coroutine per kind. Each coroutine waits a random delay,
 * places a new critter on a random recorded cell, randomly flips its sprite, and starts itself
 * again, so spawning continues while this component runs.
 */
namespace Jalmeria.Map
{
    using Jalmeria.Save;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class CrittersManager : MonoBehaviour
    {
        [System.Serializable]
        public class CritterData
        {
            public MapEntity mapEntityPrefab;
            public PrefabIdentifier validTerrain;
            public float appearanceMinDelay;
            public float appearanceMaxDelay;
            private List<Vector2I> potentialPositions;

            public List<Vector2I> PotentialPositions
            {
                get
                {
                    return potentialPositions;
                }

                set
                {
                    potentialPositions = value;
                }
            }
        }

        public CritterData[] crittersData;

        public void InitPotentialPositions()
        {
            // init list of potential positions where we can spawn monsters
            foreach (CritterData critterData in crittersData)
            {
                critterData.PotentialPositions = new List<Vector2I>();
            }
            LevelMap levelMap = Village.Village.Instance.levelMap;
            for (int i = 0; i < levelMap.size; i++)
            {
                for (int j = 0; j < levelMap.size; j++)
                {
                    MapCell cell = levelMap.GetCell(i, j);
                    // Only cells with exactly one element are candidates, and the match is by
                    // prefab id, so a cell with two or more elements is never chosen.
                    if (cell.ListElements().Length == 1)
                    {
                        PrefabIdentifier elementPrefid = cell.ListElements()[0].MapEntity.GetComponent<PrefabIdentifier>();
                        foreach (CritterData critterData in crittersData)
                        {
                            if (elementPrefid.id == critterData.validTerrain.id)
                                critterData.PotentialPositions.Add(cell.Position);
                        }
                    }
                }
            }

            foreach (CritterData critterData in crittersData)
            {
                // init coroutine that spawn monsters
                StartCoroutine(SpawnCritter(critterData));
            }
        }

        IEnumerator SpawnCritter(CritterData critterData)
        {
            // The float Random.Range includes both ends, so the delay can equal either bound.
            yield return new WaitForSeconds(Random.Range(critterData.appearanceMinDelay, critterData.appearanceMaxDelay));
            // The integer overload excludes the upper bound, so any recorded cell can be picked;
            // the list must hold at least one cell.
            Vector2I position = critterData.PotentialPositions[Random.Range(0, critterData.PotentialPositions.Count)];
            MapEntity critterEntity = Instantiate(critterData.mapEntityPrefab);
            // Range(0, 2) returns 0 or 1, a half chance of mirroring the sprite.
            if (Random.Range(0, 2) == 0)
            {
                critterEntity.GetComponent<Jalmeria.Map.Renderer.MapEntityRenderer>().flipX = true;
            }
            Village.Village.Instance.levelMap.AddEntity(critterEntity, position.x, position.y, true);

            StartCoroutine(SpawnCritter(critterData));
        }
    }
}
