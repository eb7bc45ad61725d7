/*
 * Fills a panel for one harvest product with its item name, set through a localization key, its
 * icon, and a quantity line with the product's quantity in place of %quantity%.
 */
using Jalmeria.Localization;
using Jalmeria.Recipe;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI
{
    public class HarvestProductPanel : MonoBehaviour
    {
        public LocalizedUIText nameText;
        public Image itemIcon;
        public Text quantityText;

        public void SetProduct(HarvestProduct product)
        {
            nameText.Key = LocalizationManager.Instance.GetKey(product.itemEntity.Item.name, LocalizationManager.TranslationCateg.Item);

            itemIcon.sprite = product.itemEntity.Item.icon;
            // The quantity line is translated once, at the moment this method runs.
            quantityText.text = LocalizationManager.Instance.GetTranslation("HarvestProductQuantityText").Replace("%quantity%", product.quantity.ToString()); 
        }
    }
}
