/*
 * Serializable holder for a single reference to a workshop prefab.
 */
using Jalmeria.Item;
using Jalmeria.UI.Tab;
using UnityEngine;

namespace Jalmeria.Recipe
{
    [System.Serializable]
    public class WorkshopRequirement
    {
        public Building.Workshop workshopPrefab;

    }
}
