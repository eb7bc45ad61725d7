/*
 * Serializable requirement that holds an Item reference and a MaterialCategory value side by side.
 */
using Jalmeria.Item;
using Jalmeria.Item.Material;
using UnityEngine;

namespace Jalmeria.Recipe
{
    [System.Serializable]
    public struct BuildingMaterialRequirement
    {
        public Item.Item item;
        public Jalmeria.Item.Material.MaterialCategory category;
    }
}
