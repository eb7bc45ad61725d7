/*
 * Building component listing harvest products, a skill requirement and an FMOD farm sound.
 * Accessors expose these, and two helpers split the products into parallel item and quantity
 * arrays.
 */
using FMODUnity;
using Jalmeria.Item;
using Jalmeria.Recipe;
using UnityEngine;

namespace Jalmeria.Building
{
    [RequireComponent(typeof(Building))]
    public class FarmingBuilding : MonoBehaviour
    {
        public HarvestProduct[] farmProducts;
        public SkillRequirement skillRequirement;
        [EventRef]
        public string farmSound;

        public HarvestProduct[] GetProducts()
        {
            // Returns the field itself, so callers that change the array change this component.
            return farmProducts;
        }

        public Item.Item[] GetProductTypes()
        {
            // Index i here and in GetProductQuantities describe the same product; an empty product
            // list gives empty arrays.
            Item.Item[] res = new Item.Item[farmProducts.Length];
            for (int productIndex = 0; productIndex < res.Length; productIndex++)
            {
                res[productIndex] = farmProducts[productIndex].itemEntity.Item;
            }
            return res;
        }

        public int[] GetProductQuantities()
        {
            int[] res = new int[farmProducts.Length];
            for (int productIndex = 0; productIndex < res.Length; productIndex++)
            {
                res[productIndex] = farmProducts[productIndex].quantity;
            }
            return res;
        }

        public string GetSound()
        {
            return farmSound;
        }

        public SkillRequirement GetSkillRequirement()
        {
            return skillRequirement;
        }
    }
}
