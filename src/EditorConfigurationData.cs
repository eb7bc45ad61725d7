/*
 * Holds inspector-set defaults: a default level map size, prefabs for empty maps, cells, terrain,
 * water and waterfalls, materials for cells, highlights and ghosts, a grid element prefab and two
 * physics models.
 */
using Jalmeria.Map;
using Jalmeria.Map.Physics;
using UnityEngine;

namespace Jalmeria
{
    public class EditorConfigurationData : MonoBehaviour
    {
        public int levelMapDefaultSize;
        public GameObject emptyLevelMapPrefab;
        public GameObject emptyMapCellPrefab;
        public GameObject defaultOverwaterTerrain;
        public GameObject defaultUnderwaterTerrain;
        public Material defaultCellMaterial;
        public Material highlightedCellMaterial;
        public Material ghostEntityMaterial;
        public GameObject waterPrefab;
        public GameObject nwWaterfallPrefab;
        public GameObject neWaterfallPrefab;
        public MapEntity buildingGridElementPrefab;
        public PhysicsModel itemPhysicsModel;
        public PhysicsModel baseFloorCenterPhysics;
    }
}
