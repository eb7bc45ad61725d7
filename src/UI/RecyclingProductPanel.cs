/*
 * Fills a panel with one recycling product's localized item name, its icon and its quantity.
 */
using System;
using Jalmeria.Localization;
using Jalmeria.Recipe;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI
{
    public class RecyclingProductPanel : MonoBehaviour
    {
        public LocalizedUIText nameText;
        public Image itemIcon;
        public Text quantityText;

        public void SetProduct(RecyclingProduct product)
        {
            // Only a lookup key for the item's name is assigned here, not a translated string.
            nameText.Key = LocalizationManager.Instance.GetKey(product.itemEntity.Item.name, LocalizationManager.TranslationCateg.Item);
            itemIcon.sprite = product.itemEntity.Item.icon;
            // The translated template must contain %quantity%, which is replaced by the product
            // quantity, e.g. 3.
            quantityText.text = LocalizationManager.Instance.GetTranslation("RecyclingProductQuantityText").Replace("%quantity%", product.quantity.ToString());
        }
    }
}
