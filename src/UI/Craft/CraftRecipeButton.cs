/*
 * Recipe entry in the craft panel. Assigning Recipe looks up how many of the recipe's product the
 * village holds and shows that count on an in-stock or out-of-stock background. Click reports the
 * button to the parent CraftTabContent.
 */
using Jalmeria.Recipe;
using Jalmeria.UI.Tab.Content;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Craft
{
    public class CraftRecipeButton : MonoBehaviour
    {
        public Image icon;
        private CraftRecipe recipe;
        public Text stockQuantityText;
        public Image quantityBackground;
        public Sprite inStockBackground;
        public Sprite notInStockBackground;

        private CraftTabContent craftTabContent;

        private void Awake()
        {
            craftTabContent = GetComponentInParent<CraftTabContent>();
        }

        public CraftRecipe Recipe
        {
            get
            {
                return recipe;
            }

            set
            {
                recipe = value;
                // The count is read only at assignment, so it does not change until Recipe is set
                // again. E.g. a count of 0 selects notInStockBackground.
                int quantityInStock = RecipeUtility.FindAvailableItems(Village.Village.Instance.GetItemInstances(), recipe.product.item).quantity;
                stockQuantityText.text = quantityInStock.ToString();
                quantityBackground.sprite = quantityInStock > 0 ? inStockBackground : notInStockBackground;
            }
        }

        public void Click()
        {
            craftTabContent.SetSelectedRecipeButton(this);
        }
    }
}
