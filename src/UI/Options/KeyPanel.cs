/*
 * One row of the key rebinding list, showing a localized action label and a button with the bound
 * key. Pressing the row asks the RebindingMenu to start rebinding it, and the menu calls Select.
 * Later the menu writes the new key text and calls Unselect. The background color shows selection
 * first, then hover.
 */
using Jalmeria.Localization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Options
{
    public class KeyPanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        public Color defaultColor;
        public Color hoveredColor;
        public Color selectedColor;
        public LocalizedUIText label;
        public Image buttonBackground;
        public Text buttonText;
        public RebindingMenu rebindingMenu;

        private bool hovered;
        private bool selected;
        /// <summary>
        /// Input name from the rebind data; setting InputCode also points the label at that name's
        /// translation key.
        /// </summary>
        private string inputCode;

        public string InputCode
        {
            get
            {
                return inputCode;
            }
            set
            {
                inputCode = value;
                label.Key = LocalizationManager.Instance.GetKey(value, LocalizationManager.TranslationCateg.Key);
            }
        }

        /// <summary>
        /// Hover is tracked while selected, for the color after Unselect, but the selected color
        /// stays.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            hovered = true;
            if (!selected)
            {
                UpdateColor();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            hovered = false;
            if (!selected)
            {
                UpdateColor();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Ignored while already selected; the menu also drops requests while any rebinding is
            // in progress.
            if (!selected)
            {
                rebindingMenu.SetRebinding(this);
            }
        }

        public void Unselect()
        {
            selected = false;
            UpdateColor();
        }

        private void UpdateColor()
        {
            // Selected takes precedence over hovered, and hovered over default.
            buttonBackground.color = selected ? selectedColor : (hovered ? hoveredColor : defaultColor);
        }

        public void Select()
        {
            selected = true;
            UpdateColor();
            // Clears the key text while waiting for the new key press.
            buttonText.text = string.Empty;
        }
    }
}
