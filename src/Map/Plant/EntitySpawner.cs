/*
 * Settings for spawning a prefab around an entity within a radius.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.Map.Plant {
    public class EntitySpawner : MonoBehaviour {

        public MapEntity spawn;
        public float radius;
        public float amount;
    }
}
