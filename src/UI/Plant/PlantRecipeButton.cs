/*
 * Button holding one PlantRecipe, assigned through Recipe, that tells the PlantTabContent among
 * its parents when it is clicked. The parent lookup happens in Awake, so the button must sit under
 * that content before it wakes.
 */
using Jalmeria.Recipe;
using Jalmeria.UI.Tab.Content;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Plant
{
    public class PlantRecipeButton : MonoBehaviour
    {
        public Image icon;

        private PlantRecipe recipe;
        private PlantTabContent plantTabContent;

        private void Awake()
        {
            plantTabContent = GetComponentInParent<PlantTabContent>();
        }

        public PlantRecipe Recipe
        {
            get
            {
                return recipe;
            }

            set
            {
                recipe = value;
            }
        }

        public void Click()
        {
            plantTabContent.SetSelectedRecipeButton(this);
        }
    }
}
