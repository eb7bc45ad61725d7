/*
 * Inspector data for harvesting a map entity: the skill, time and tool uses needed (one by
 * default), the entity left after extraction, the products with their quantities, a sound, and a
 * hidden harvested flag that starts false.
 */
using ExposeProperty;
using Jalmeria.Audio;
using Jalmeria.Map;
using System;
using UnityEngine;

namespace Jalmeria.Recipe
{
    public class Harvestable : MonoBehaviour
    {
        public SkillRequirement skillRequirement;
        public int time;
        public int requiredToolUses = 1;
        public MapEntity entityAfterExtraction;
        public HarvestProduct[] products;

        [FMODUnity.EventRef]
        public string harvestedSound;

        [HideInInspector]
        public bool harvested = false;
    }

    [Serializable]
    public class HarvestProduct
    {
        public int quantity;
        public ItemOnMap itemEntity;
    }
}
