/*
 * Button for one item group in a store tab. A click passes the button itself to the
 * StoreTabContent found among its parents in Awake.
 */
using Jalmeria.Item;
using Jalmeria.UI.Tab.Content;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Store
{
    public class StoreGroupButton : MonoBehaviour
    {
        public Image icon;
        public Sprite defaultIcon;
        public Sprite selectedIcon;
        public ItemGroup itemGroup;

        StoreTabContent storeTabContent;

        void Awake()
        {
            storeTabContent = GetComponentInParent<StoreTabContent>();
        }

        public void Click()
        {
            storeTabContent.SetSelectedGroupButton(this);
        }
    }
}
