/*
 * Scene-wide data hub reached through a static instance. It holds the item, building, craft recipe
 * and villager lists, and indexes material items by category on Awake. It answers lookups of a
 * material by category and essence, and of the group that contains a given building.
 */
using Jalmeria.Building;
using Jalmeria.EventReport;
using Jalmeria.Item;
using Jalmeria.Item.Material;
using Jalmeria.Recipe;
using Jalmeria.Village;
using System.Collections.Generic;
using UnityEngine;

namespace Jalmeria
{
    public class Database : MonoBehaviour
    {
        private static Database instance;

        public static Database Instance { get { return instance; } }

        public ItemList itemList;
        public BuildingList buildingList;
        public CraftRecipeList[] craftRecipeLists;
        public VillagerList villagerList;

        private Dictionary<MaterialCategory, List<Item.Material.Material>> materialsByCategory;
        public Dictionary<MaterialCategory, List<Item.Material.Material>> MaterialsByCategory
        {
            get
            {
                return materialsByCategory;
            }
        }

        void Awake()
        {
            // The instance is set before the index is built; MaterialsByCategory stays null until
            // this Awake has run.
            instance = this;
            CreateEssencesOfCategoryList();
        }

        private void CreateEssencesOfCategoryList()
        {
            materialsByCategory = new Dictionary<MaterialCategory, List<Item.Material.Material>>();

            // Items without a Material component are skipped. Each category list keeps item-list
            // order, so FindMaterial returns the earliest listed material with a matching essence.
            foreach (Item.Item i in itemList.items)
            {
                Item.Material.Material m = i.GetComponent<Item.Material.Material>();
                if (m != null)
                {
                    List<Item.Material.Material> madeFromCateg;
                    if (!materialsByCategory.TryGetValue(m.category, out madeFromCateg))
                    {
                        madeFromCateg = new List<Item.Material.Material>();
                        materialsByCategory.Add(m.category, madeFromCateg);
                    }
                    madeFromCateg.Add(m);
                }
            }
        }

        public Item.Material.Material FindMaterial(MaterialCategory categ, MaterialEssence essence)
        {
            // The dictionary indexer throws KeyNotFoundException when no material has this
            // category; a null result means no material in the category has the essence.
            List<Item.Material.Material> materials = MaterialsByCategory[categ];
            foreach (Item.Material.Material m in materials)
            {
                if (m.essence == essence)
                {
                    return m;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches by reference rather than by name, unlike BuildingList.GetBuildingGroup. It
        /// returns the first group that lists this building, or null when none does.
        /// </summary>
        public BuildingGroup? GetGroup(Building.Building building)
        {
            foreach(BuildingGroup group in buildingList.groups)
            {
                foreach(Building.Building buildingFromList in group.buildings)
                {
                    if(buildingFromList == building)
                    {
                        return group;
                    }
                }
            }

            return null;
        }
    }
}
