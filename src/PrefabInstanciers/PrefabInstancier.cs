/*
 * On Awake, spawns one copy of prefab as a child, treating the prefab's transform values as local
 * ones.
 */
using UnityEngine;

namespace Jalmeria.PrefabInstanciers
{
    public class PrefabInstancier : MonoBehaviour
    {
        public GameObject prefab;

        void Awake()
        {
            Instantiate(prefab, this.transform, false);
        }
    }
}
