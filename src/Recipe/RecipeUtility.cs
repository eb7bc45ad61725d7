/*
 * Static helpers around recipes and item stocks. Find and Filter methods sort a list of
 * ItemInstance into AvailableItemInfo buckets, one per item, each holding the matching instances
 * and their summed quantity; ConsumeItems later drains those buckets front to back and lowers the
 * instances' own quantities. Other helpers spawn a craft product into the village, read material
 * attribute values for selector bars, build localized requirement names, group recipes and
 * buildings, and list the unlocked recipes of a workshop. Database, Village and
 * LocalizationManager are reached through their static Instance.
 */
using Jalmeria.Building;
using Jalmeria.Craft;
using Jalmeria.Item;
using Jalmeria.Item.Tool;
using Jalmeria.Item.Material;
using Jalmeria.Map;
using Jalmeria.UI.Material;
using Jalmeria.Village;
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalmeria.Localization;

namespace Jalmeria.Recipe
{
    public static class RecipeUtility
    {
        #region Find ItemInstance

        /// <summary>
        /// Returns one bucket per candidate item: a single bucket for an item requirement,
        /// otherwise one per material of the category in Database order. Buckets with quantity zero
        /// are kept, so the count follows the candidate items, not the stock.
        /// </summary>
        public static List<AvailableItemInfo> FindAvailableItems(List<ItemInstance> itemInstances, MaterialRequirement matReq)
        {
            List<AvailableItemInfo> retVal = new List<AvailableItemInfo>();
            if (matReq.referenceItem)
                retVal.Add(FindAvailableItems(itemInstances, matReq.item));
            else
            {
                // Candidates come from Database.MaterialsByCategory; the Item component of each
                // Material becomes one bucket.
                List<Jalmeria.Item.Material.Material> mats = Database.Instance.MaterialsByCategory[matReq.category];
                foreach (Jalmeria.Item.Material.Material mat in mats)
                    retVal.Add(FindAvailableItems(itemInstances, mat.GetComponent<Jalmeria.Item.Item>()));
            }
            return retVal;
        }

        static AvailableItemInfo NewAvailableItemInfo(Jalmeria.Item.Item item)
        {
            return new AvailableItemInfo
            {
                item = item,
                instances = new List<ItemInstance>(),
                quantity = 0,
            };
        }

        /// <summary>
        /// Search in itemInstances all instances of item.
        /// </summary>
        public static AvailableItemInfo FindAvailableItems(List<ItemInstance> itemInstances, Jalmeria.Item.Item item)
        {
            // Matches by item reference and always returns a bucket, empty with quantity 0 when
            // nothing matches.
            AvailableItemInfo itemInfo = NewAvailableItemInfo(item);

            foreach (ItemInstance item_instance in itemInstances)
            {
                if (item_instance.Item == item)
                {
                    itemInfo.instances.Add(item_instance);
                    itemInfo.quantity += item_instance.Quantity;
                }
            }

            return itemInfo;
        }

        /// <summary>
        /// Builds one bucket per distinct item, in the order each item first appears; a null
        /// itemGroup lets every instance through.
        /// </summary>
        public static List<AvailableItemInfo> FilterItems(List<ItemInstance> itemInstances, ItemGroup itemGroup)
        {
            List<AvailableItemInfo> retVal = new List<AvailableItemInfo>();
            foreach (ItemInstance item_instance in itemInstances)
            {
                if (itemGroup == null || item_instance.Item.group == itemGroup)
                    Add(retVal, item_instance);
            }
            return retVal;
        }

        public static List<AvailableItemInfo> FilterItems(List<ItemInstance> itemInstances, MaterialRequirement matReq)
        {
            List<AvailableItemInfo> retVal = new List<AvailableItemInfo>();
            foreach (ItemInstance item_instance in itemInstances)
                if (IsCompliant(item_instance, matReq))
                    Add(retVal, item_instance);
            return retVal;
        }

        /// <summary>
        /// Keeps the instances whose item carries a component of type T.
        /// </summary>
        public static List<AvailableItemInfo> FilterItems<T>(List<ItemInstance> itemInstances)
        {
            List<AvailableItemInfo> retVal = new List<AvailableItemInfo>();
            foreach (ItemInstance item_instance in itemInstances)
                if (item_instance.Item.GetComponent<T>() != null)
                    Add(retVal, item_instance);
            return retVal;
        }

        /// <summary>
        /// Add and GetAvailableItemInfo find an item's bucket by linear search and append a new
        /// empty bucket on a miss, so all instances of one item add up in a single bucket. Example:
        /// instances A×2, B×1, A×3 give bucket A holding 5 over two instances and bucket B holding
        /// 1.
        /// </summary>
        static void Add(List<AvailableItemInfo> list, ItemInstance itemInstance)
        {
            AvailableItemInfo itemInfo = GetAvailableItemInfo(list, itemInstance.Item);
            itemInfo.instances.Add(itemInstance);
            itemInfo.quantity += itemInstance.Quantity;
        }

        static AvailableItemInfo GetAvailableItemInfo(List<AvailableItemInfo> list, Jalmeria.Item.Item item)
        {
            foreach (AvailableItemInfo itemInfo in list)
            {
                if (itemInfo.item == item)
                    return itemInfo;
            }
            AvailableItemInfo retVal = new AvailableItemInfo();
            retVal.item = item;
            retVal.quantity = 0;
            retVal.instances = new List<ItemInstance>();
            list.Add(retVal);
            return retVal;
        }

        public static bool IsCompliant(ItemInstance itemInstance, MaterialRequirement matReq)
        {
            return IsCompliant(itemInstance.Item, matReq);
        }

        /// <summary>
        /// An item requirement matches only that exact item; a category requirement matches any
        /// item whose Material component has that category, and an item without a Material never
        /// matches.
        /// </summary>
        public static bool IsCompliant(Jalmeria.Item.Item item, MaterialRequirement matReq)
        {
            if (matReq.referenceItem)
                return item == matReq.item;

            Jalmeria.Item.Material.Material itemAsMat = item.GetComponent<Jalmeria.Item.Material.Material>();
            return itemAsMat != null && itemAsMat.category == matReq.category;
        }

        public static int SumUpQuantities(List<ItemInstance> itemInstances)
        {
            int retVal = 0;
            // Totals the instances' quantities; the overload below totals the buckets' stored
            // quantities instead.
            foreach (ItemInstance itemInstance in itemInstances)
                retVal += itemInstance.Quantity;
            return retVal;
        }

        public static int SumUpQuantities(List<AvailableItemInfo> itemInfos)
        {
            int retVal = 0;
            foreach (AvailableItemInfo itemInfo in itemInfos)
                retVal += itemInfo.quantity;
            return retVal;
        }

        #endregion Find ItemInstance

        #region Consume Items

        /// <summary>
        /// Takes from the first instance until the request is met or the bucket is empty, and
        /// returns the amount still missing; it relies on itemInfo.quantity equalling the sum of
        /// its instances. Example: instances of 3 and 5 with a request of 4: the first gives 3 and
        /// is removed, the second gives 1 and keeps 4, the call returns 0 and the bucket holds 4.
        /// </summary>
        public static int ConsumeItems(AvailableItemInfo itemInfo, int quantity)
        {
            while (quantity > 0 && itemInfo.quantity > 0)
            {
                ItemInstance itemInstance = itemInfo.instances[0];
                int quantityToConsume = Mathf.Min(quantity, itemInstance.Quantity);
                itemInstance.ReduceQuantity(quantityToConsume);
                quantity -= quantityToConsume;
                itemInfo.quantity -= quantityToConsume;

                // A stack at zero or below leaves the bucket, so the next pass reads the following
                // instance at index 0.
                if (itemInstance.Quantity <= 0)
                    itemInfo.instances.RemoveAt(0);
            }

            return quantity;
        }

        /// <summary>
        /// Drains buckets in list order, removing each emptied bucket from the caller's list, and
        /// returns what could not be covered. Example: buckets of 4 and 8 with a request of 10: the
        /// first is used up and removed, the second gives 6 and keeps 2, and the call returns 0.
        /// </summary>
        public static int ConsumeItems(List<AvailableItemInfo> itemInfos, int quantity)
        {
            while (quantity > 0 && itemInfos.Count > 0)
            {
                quantity = ConsumeItems(itemInfos[0], quantity);

                if (itemInfos[0].quantity <= 0)
                    itemInfos.RemoveAt(0);
            }

            return quantity;
        }

        #endregion Consume Items

        #region Product generation

        public static ItemInstance InstantiateProduct(CraftProduct product)
        {
            // Spawns a copy of the product item's MapEntity prefab and uses its ItemOnMap
            // component as the new stack.
            ItemOnMap retVal = UnityEngine.Object.Instantiate(product.item.MapEntity).GetComponent<ItemOnMap>();
            retVal.Quantity = product.quantity;

            // The object name is the item name followed by the quantity, e.g. "Log x3".
            retVal.name = product.item.name + " x" + product.quantity;
            
            // Hands the new stack to the village at position (0, 0) with a fade-in; the ItemOnMap
            // is then returned as the ItemInstance.
            Village.Village.Instance.AddItemOnMapWithFadeIn(retVal, new Vector2I(0, 0));

            return retVal;
        }

        #endregion Product generation

        #region Get Attribute

        /// <summary>
        /// Returns 0 for a null material or an unknown attribute name, otherwise the material's own
        /// value for that attribute.
        /// </summary>
        public static float GetAttributeValue(Jalmeria.Item.Material.Material material, string attributeName)
        {
            if (material == null) return 0;
            int attributeIndex = GetAttributeIndex(material, attributeName);
            if (attributeIndex == -1) return 0;

            // The index comes from essence.group.attributes, so attributeValues must follow the
            // same order as that array.
            return material.essence.attributeValues[attributeIndex];
        }

        /// <summary>
        /// Case-sensitive search by name that returns the first match, or -1 when the essence or
        /// its group is missing or no attribute matches.
        /// </summary>
        public static int GetAttributeIndex(Jalmeria.Item.Material.Material material, string attributeName)
        {
            if (material.essence == null || material.essence.group == null)
                return -1;

            for (int i = 0; i < material.essence.group.attributes.Length; i++)
            {
                if (material.essence.group.attributes[i].name.Equals(attributeName))
                    return i;
            }
            return -1;
        }

        public static ToolCategory GetEquippedToolCategory(Villager villager)
        {
            // Gives null when the villager has no equipped tool; otherwise the equipped item is
            // expected to carry a Tool component.
            ItemInstance item = villager.EquippedTool;
            return item == null ? null : item.Item.GetComponent<Tool>().category;
        }

        /// <summary>
        /// The bar amount is the calculation's base amount plus, when addMaterialAttribute is set,
        /// the selected material's attribute value cut to an int. Example: amount 5 and attribute
        /// 2.7 give 7. The calculation is picked by attribute name and then by the selector's
        /// index; a selected item without a Material component adds 0.
        /// </summary>
        public static int GetBarAmount(string attributeName, RequiredMaterialSelector selector, AttributeCalculations[] attributeCalculations)
        {
            AttributeCalculation calc = GetAttributeCalculation(attributeCalculations, attributeName).calculations[selector.index];
            int barAmount = calc.amount;
            if (calc.addMaterialAttribute)
                barAmount += (int)GetAttributeValue(selector.GetSelectedFrame().GetItemInfo().item.GetComponent<Jalmeria.Item.Material.Material>(), attributeName);
            return barAmount;
        }

        private static AttributeCalculations GetAttributeCalculation(AttributeCalculations[] attributeCalculations, string attributeName)
        {
            for (int i = 0; i < attributeCalculations.Length; i++)
            {
                if (attributeCalculations[i].attributeName.Equals(attributeName))
                    return attributeCalculations[i];
            }
            // Throws when no entry has the name, so GetBarAmount fails for an unknown attribute
            // instead of falling back to a default.
            throw new System.Exception("No AttributeCalculations found with name \"" + attributeName);
        }

        #endregion Get Attribute

        #region MaterialRequirement
        public static string GetRequiredElementName(MaterialRequirement matReq)
        {
            // Looks up the localized name of the item, or of the category for a category
            // requirement, in the matching translation category.
            return matReq.referenceItem ? LocalizationManager.Instance.GetKey(matReq.item.name, LocalizationManager.TranslationCateg.Item)
                : LocalizationManager.Instance.GetKey(matReq.category.name, LocalizationManager.TranslationCateg.MatCateg);
        }
        #endregion MaterialRequirement

        #region Group

        /// <summary>
        /// Buckets recipes by their product item's group; each list keeps the input order.
        /// </summary>
        public static Dictionary<ItemGroup, List<CraftRecipe>> Group(List<CraftRecipe> recipes)
        {
            Dictionary<ItemGroup, List<CraftRecipe>> retVal = new Dictionary<ItemGroup, List<CraftRecipe>>();
            foreach(CraftRecipe r in recipes)
            {
                ItemGroup g = r.product.item.group;
                List<CraftRecipe> lst;
                if(!retVal.TryGetValue(g, out lst))
                {
                    lst = new List<CraftRecipe>();
                    retVal[g] = lst;
                }

                lst.Add(r);
            }

            return retVal;
        }

        /// <summary>
        /// Buckets buildings by the Value of the group that Database gives for each one; each list
        /// keeps the input order.
        /// </summary>
        public static Dictionary<BuildingGroup, List<Building.Building>> Group(List <Building.Building> buildings)
        {
            Dictionary<BuildingGroup, List<Building.Building>> retVal = new Dictionary<BuildingGroup, List<Building.Building>>();
            foreach (Building.Building b in buildings)
            {
                BuildingGroup g = Database.Instance.GetGroup(b).Value;
                List<Building.Building> lst;
                if (!retVal.TryGetValue(g, out lst))
                {
                    lst = new List<Building.Building>();
                    retVal[g] = lst;
                }

                lst.Add(b);
            }

            return retVal;
        }

        #endregion Group

        #region Workshop

        /// <summary>
        /// Walks every recipe of every group in every Database recipe list and keeps, in that
        /// order, the recipes whose required workshop prefab is this workshop's prefab and which
        /// the village's unlocks manager reports as unlocked.
        /// </summary>
        public static List<CraftRecipe> GetWorkshopRecipes(Workshop workshop)
        {
            List <CraftRecipe> retVal = new List<CraftRecipe>();
            foreach(CraftRecipeList recipeList in Database.Instance.craftRecipeLists)
            {
                foreach(CraftRecipeGroup group in recipeList.groups)
                {
                    foreach (CraftRecipe recipe in group.recipes)
                    {
                        if (recipe.workshopRequirement.workshopPrefab == workshop.WorkshopPrefab
                            && Village.Village.Instance.unlocksManager.IsUnlocked(recipe))
                        {
                            retVal.Add(recipe);
                        }
                    }
                }
            }
            return retVal;
        }

        #endregion Workshop
    }
}
