/*
 * Button for a group of plant recipes that reports clicks to the PlantTabContent found among its
 * parents in Awake. It holds the group's recipe list, both icon sprites and a big-button flag as
 * data.
 */
using Jalmeria.Recipe;
using Jalmeria.UI.Tab.Content;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Plant
{
    public class PlantGroupButton : MonoBehaviour
    {
        public Image icon;
        public Sprite defaultIcon;
        public Sprite selectedIcon;
        public PlantRecipeList plantRecipeList;
        public bool useBigButton;

        private PlantTabContent plantTabContent;

        private void Awake()
        {
            plantTabContent = GetComponentInParent<PlantTabContent>();
        }

        public void Click()
        {
            plantTabContent.SetSelectedGroupButton(this);
        }
    }
}
