/*
 * A craft category tab holding its icons, recipe list and item group. On Click it hands itself to
 * the CraftTabContent found among its parents on Awake.
 */
using Jalmeria.Item;
using Jalmeria.Recipe;
using Jalmeria.UI.Tab.Content;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Craft
{
    public class CraftGroupButton : MonoBehaviour
    {
        public Image icon;
        public Sprite defaultIcon;
        public Sprite selectedIcon;
        public CraftRecipeList craftRecipeList;
        public ItemGroup itemGroup;

        private CraftTabContent craftTabContent;

        private void Awake()
        {
            craftTabContent = GetComponentInParent<CraftTabContent>();
        }

        public void Click()
        {
            craftTabContent.SetSelectedGroupButton(this);
        }
    }
}
