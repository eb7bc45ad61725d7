/*
 * Shows an item's icon and quantity and sets its tooltip's name and description keys. The data
 * comes from either an available-item entry or an item instance. SetItemInstance also covers an
 * empty slot: null hides the quantity box and the icon and disables the tooltip.
 */
using Jalmeria.Item;
using Jalmeria.Localization;
using Jalmeria.Recipe;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Store
{
    public class StoredItemFrame : MonoBehaviour
    {
        public Image icon;
        public Text quantityText;
        public LocalizedUIText toolTipItemNameText;
        public LocalizedUIText toolTipItemDescText;

        AvailableItemInfo itemInfo;

        public void SetItemInfo(AvailableItemInfo itemInfo)
        {
            icon.sprite = itemInfo.item.icon;
            quantityText.text = itemInfo.quantity.ToString();

            UpdateToolTip(itemInfo.item);
        }

        public void SetItemInstance(ItemInstance itemInstance)
        {
			// Hides the quantity text's parent object, so its container disappears along with the
			// number.
			quantityText.transform.parent.gameObject.SetActive(itemInstance != null);
			icon.gameObject.SetActive(itemInstance != null);
			if (itemInstance != null)
			{
				icon.sprite = itemInstance.Item.icon;
				quantityText.text = itemInstance.Quantity.ToString();

				UpdateToolTip(itemInstance.Item);
			}
			// Needs a ToolTipDisplayer on this GameObject; empty slots disable it so no old
			// tooltip shows.
			GetComponent<ToolTipDisplayer>().enabled = itemInstance != null;
		}

        /// <summary>
        /// Both keys come from the item's name, looked up in the Item and ItemDesc categories.
        /// </summary>
        void UpdateToolTip(Item.Item item)
        {
            toolTipItemNameText.Key = LocalizationManager.Instance.GetKey(item.name, LocalizationManager.TranslationCateg.Item);
            toolTipItemDescText.Key = LocalizationManager.Instance.GetKey(item.name, LocalizationManager.TranslationCateg.ItemDesc);
        }
    }
}
