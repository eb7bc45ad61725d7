using System.Collections.Generic;
using UnityEngine;

namespace Jalmeria.Village
{
    [DisallowMultipleComponent]
    [System.Serializable]
    public class VillagerList : MonoBehaviour
    {
        /// <summary>
        /// Serialized list of villagers held by this component.
        /// </summary>
        public List<Villager> villagers;
    }
}
