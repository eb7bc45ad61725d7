/*
 * Looks up an item definition by material. It returns the first item in list order whose Material
 * component matches both the category and the essence by reference. Items without a Material are
 * skipped, and the result is null when nothing matches.
 */
using Jalmeria.Item.Material;
using System.Collections.Generic;
using UnityEngine;

namespace Jalmeria.Item
{
    public class ItemList : MonoBehaviour
    {
        public List<Item> items;



        public Item Find(MaterialCategory category, MaterialEssence essence)
        {
            foreach(Item i in items)
            {
                Material.Material mat = i.GetComponent<Material.Material>();
                if (mat != null && mat.essence == essence && mat.category == category)
                {
                    return i;
                }
            }
            return null;
        }
    }
}
