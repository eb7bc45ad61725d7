/*
 * Data for planting a seed: the seed item, the young and grown-up plant, the time and a sound,
 * plus a component holding a list of such recipes.
 */
using Jalmeria.Map;
using Jalmeria.Map.Plant;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.Recipe
{
    public class PlantRecipe : MonoBehaviour
    {
        public MapEntity grownUpPlant;
        public Plant youngPlant;
        public Jalmeria.Item.Item seedItem;

        public int requiredTime;

        [FMODUnity.EventRef]
        public string plantSound;

        public MaterialRequirement GetMaterialRequirement()
        {
            // Expresses the seed as a requirement for exactly one seedItem by reference, which the
            // MaterialRequirement helpers of RecipeUtility can take like any craft material.
            return new MaterialRequirement { referenceItem = true, quantity = 1, item = seedItem };
        }
    }

    [Serializable]
    [DisallowMultipleComponent]
    public class PlantRecipeList : MonoBehaviour
    {
        public PlantRecipe[] recipes;
    }
}
