/*
 * Serializable binding of a Harvestable to a UnityEvent for harvesting, with an onlyNthTime
 * setting and a call counter that Unity serializes but hides from the inspector.
 */
using Jalmeria.Audio;
using Jalmeria.Building;
using Jalmeria.Craft;
using Jalmeria.Item;
using Jalmeria.Map;
using Jalmeria.Recipe;
using Jalmeria.UI;
using Jalmeria.Village.Manager;
using UnityEngine;
using UnityEngine.UI;
using Jalmeria.Village;

namespace Jalmeria.UI
{   
    [System.Serializable]
    public struct HarvestEvent
    {
        public int onlyNthTime;
        public Harvestable harvestable;
        public UnityEngine.Events.UnityEvent onHarvest;
        [SerializeField, HideInInspector]
        public int callCount;
    }
}
