/*
 * Inspector data for one craft: icon, required time, skill, material and workshop requirements,
 * the product, and an FMOD event path for the craft sound.
 */
using ExposeProperty;
using Jalmeria.Localization;
using Jalmeria.Item;
using System;
using UnityEngine;

namespace Jalmeria.Recipe
{
    [Serializable]
    public class CraftRecipe : MonoBehaviour
    {
        public Sprite icon;
        public int requiredTime;
        public SkillRequirement skillRequirement;
        public MaterialRequirement[] materialRequirements;
        public CraftProduct product;
        public WorkshopRequirement workshopRequirement;

        [FMODUnity.EventRef]
        public string craftSound;
    }
}
