/*
 * Fills the new-craft-recipes alert with one container per recipe group, marked with the craft
 * tab's icon for that group and holding a frame for each recipe's product item.
 */
using Jalmeria.EventReport;
using Jalmeria.Item;
using Jalmeria.Recipe;
using Jalmeria.UI.Craft;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Jalmeria.UI.Alert
{
    public class NewCraftRecipesAlert : AbstractAlert
    {
        public GameObject recipeGroupListContainer;
        public GameObject groupContainerPrefab;
        public ItemTypeFrame itemTypeFramePrefab;
        public NewCraftRecipesReport report;

        public override void InitContent()
        {
            var grouped = RecipeUtility.Group(report.newRecipes);
            foreach (var group in grouped.Keys)
            {
                var container = Instantiate(groupContainerPrefab, recipeGroupListContainer.transform, false);
                // Each group needs a matching button in the craft tab to supply its default icon.
                container.GetComponentInChildren<Image>().sprite = UIManager.Instance.craftTabContent.GetCraftGroupButton(group).GetComponent<CraftGroupButton>().defaultIcon;
                List<CraftRecipe> recipes = grouped[group];
                foreach (var recipe in recipes)
                {
                    var itemTypeFrame = Instantiate(itemTypeFramePrefab, container.transform, false);
                    // Shows the recipe's product item rather than the recipe itself.
                    itemTypeFrame.SetItem(recipe.product.item);
                }
            }
            // The quantity counts recipes across all groups.
            SetQuantity(report.newRecipes.Count);
        }
    }
}
