/*
 * Displays an item instance in a UI frame by setting the icon, the tooltip texts and whether the
 * tooltip is available, all in one step. Assigning the ItemInstance property goes through the
 * virtual SetItemInstance. Subclasses extend the display by overriding that method and calling
 * base first.
 */
using ExposeProperty;
using UnityEngine;
using UnityEngine.Events;
using Jalmeria.Item;
using Jalmeria.Localization;
using UnityEngine.UI;

namespace Jalmeria.UI
{
    public class BasicItemFrame : ExposeProperty.ExposableMonobehaviour
    {
        public Image itemIcon;
        public Image backgroundImage;
        public LocalizedUIText toolTipItemNameText;
        public LocalizedUIText toolTipItemDescText;

        /// <summary>
        /// Holds the stored value; writes go through the ItemInstance property so the visuals are
        /// refreshed with it.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        protected ItemInstance itemInstance;

        [ExposePropertyAttribute]
        public ItemInstance ItemInstance
        {
            get { return itemInstance; }
            set { SetItemInstance(value); }
        }

        protected virtual void SetItemInstance(ItemInstance itemInstance)
        {
            this.itemInstance = itemInstance;
            itemIcon.sprite = itemInstance == null ? null : itemInstance.Item.icon;
            itemIcon.gameObject.SetActive(itemInstance != null);
            // Tooltip keys change only when an item is present; an empty frame keeps its old keys,
            // but its tooltip is switched off below.
            if (toolTipItemNameText != null && itemInstance != null)
            {
                toolTipItemNameText.Key = LocalizationManager.Instance.GetKey(itemInstance.Item.name, LocalizationManager.TranslationCateg.Item);
                toolTipItemDescText.Key = LocalizationManager.Instance.GetKey(itemInstance.Item.name, LocalizationManager.TranslationCateg.ItemDesc);
            }

            // The tooltip component is optional; when present it is enabled only for a non-empty
            // frame.
            var tooltipDisplayer = GetComponent<ToolTipDisplayer>();
            if (tooltipDisplayer != null)
            {
                tooltipDisplayer.enabled = itemInstance != null;
            }
        }
    }
}
