/*
 * Shows one candidate material for a recipe slot: its icon, an available/required quantity label
 * and a background that marks whether enough is held. SetData fills the frame and decides whether
 * its button can be pressed, while the parent RequiredMaterialSelector owns which frame is
 * selected and is told through Click. When the player lacks enough of the material, hovering looks
 * through the craft tab's recipe groups for a recipe that produces it. If one is found, the
 * quantity badge is swapped for a craftable icon and that group's button flickers, and pressing
 * jumps to the craft tab with the recipe selected. The label is rebuilt whenever the language
 * changes while the frame is enabled.
 */
using Jalmeria.Item.Material;
using Jalmeria.Localization;
using Jalmeria.Recipe;
using Jalmeria.UI.Craft;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Material
{
    public class RequiredMaterialFrame : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        public Image icon;
        public Text quantitiesText;
        /// <summary>
        /// Localization key whose translation holds the %availQty% and %reqQty% placeholders.
        /// </summary>
        public string quantitiesTextKey;
        public Image quantitiesBackgroundImage;
        public Sprite sufficientQuantitySprite;
        public Sprite insufficientQuantitySprite;
        public Sprite insufficientQuantitySelectedBackground;
        public Sprite sufficientQuantitySelectedBackground;
        public Button button;
        public LocalizedUIText toolTipItemNameText;
        public LocalizedUIText toolTipItemDescText;
        public GameObject craftableIcon;

        private AvailableItemInfo itemInfo;
        private int availableQuantity;
        private int requiredQuantity;
        /// <summary>
        /// Kept from SetData so OnPointerExit can restore the badge's visibility.
        /// </summary>
        private bool interactable;

        private void OnEnable()
        {
            // Paired with the removal in OnDisable so a disabled frame stops receiving language
            // events.
            LocalizationManager.Instance.onLanguageChanged += UpdateQuantitiesText;
        }

        private void OnDisable()
        {
            LocalizationManager.Instance.onLanguageChanged -= UpdateQuantitiesText;
        }

        private void UpdateQuantitiesText()
        {
            // Example: a translation "%availQty%/%reqQty%" with 3 held and 5 required shows "3/5".
            quantitiesText.text = LocalizationManager.Instance.GetTranslation(quantitiesTextKey)
                .Replace("%availQty%", availableQuantity.ToString())
                .Replace("%reqQty%", requiredQuantity.ToString());
        }

        /// <summary>
        /// Must run before the pointer handlers, which read itemInfo and the quantities.
        /// selectNotInteractable only matters when interactable is false.
        /// </summary>
        public void SetData(AvailableItemInfo itemInfo, int requiredQuantity, bool interactable = true, bool selectNotInteractable = false)
        {
            this.itemInfo = itemInfo;
            icon.sprite = itemInfo.item.icon;
            availableQuantity = itemInfo.quantity;
            this.requiredQuantity = requiredQuantity;
            this.interactable = interactable;

            toolTipItemNameText.Key = LocalizationManager.Instance.GetKey(itemInfo.item.name, LocalizationManager.TranslationCateg.Item);
            toolTipItemDescText.Key = LocalizationManager.Instance.GetKey(itemInfo.item.name, LocalizationManager.TranslationCateg.ItemDesc);
            quantitiesBackgroundImage.sprite = IsQuantitySufficient() ? sufficientQuantitySprite : insufficientQuantitySprite;
            SpriteState spriteState = button.spriteState;
            // The disabled sprite is what the button shows both when the selector has selected
            // this frame and when the frame cannot be pressed. It gets the sufficient look when
            // the frame is interactable with enough quantity, or when it is not interactable but
            // flagged as selected; otherwise it gets the insufficient look.
            spriteState.disabledSprite = ((interactable && IsQuantitySufficient()) || (!interactable && selectNotInteractable)) ? 
                sufficientQuantitySelectedBackground : 
                insufficientQuantitySelectedBackground;
            // SpriteState is a struct, so the modified copy must be assigned back.
            button.spriteState = spriteState;

            // An insufficient quantity disables the button, so such a frame can only become
            // selected through the selector's fallback.
            button.interactable = interactable && IsQuantitySufficient();
            UpdateQuantitiesText();
            // Non-interactable frames hide the quantity badge entirely.
            quantitiesBackgroundImage.gameObject.SetActive(interactable);
        }

        public bool IsQuantitySufficient()
        {
            // Equal counts are enough: 5 held for 5 required passes.
            return availableQuantity >= requiredQuantity;
        }

        public void Click()
        {
            // Needs a RequiredMaterialSelector among the parents; the selector re-enables the
            // previously selected frame's button.
            GetComponentInParent<RequiredMaterialSelector>().SetSelectedFrame(this);
        }

        public AvailableItemInfo GetItemInfo()
        {
            return itemInfo;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Only frames lacking quantity offer the craft shortcut.
            if (availableQuantity < requiredQuantity)
            {
                CraftableItemInfo craftInfo = GetCraftableItemInfo();
                if (craftInfo != null)
                {
                    quantitiesBackgroundImage.gameObject.SetActive(false);
                    craftableIcon.SetActive(true);

                    if (UIManager.Instance.tabSelector.SelectedTabItem == UIManager.Instance.craftTabItem)
                    {
                        // The flicker starts only while the craft tab is the selected tab.
                        UIManager.Instance.StartImageFlickering(craftInfo.button.GetComponent<Image>(), 0.5f);
                    }
                }
            }
        }

        /// <summary>
        /// Searches group buttons, their groups and their recipes in order, and returns the first
        /// recipe whose product is this item, or null when none produces it.
        /// </summary>
        private CraftableItemInfo GetCraftableItemInfo()
        {
            CraftGroupButton[] craftGroupButtons = UIManager.Instance.craftTabContent.craftGroupButtons;

            foreach (CraftGroupButton groupButton in craftGroupButtons)
            {
                foreach (CraftRecipeGroup group in groupButton.craftRecipeList.groups)
                {
                    foreach (CraftRecipe recipe in group.recipes)
                    {
                        if (recipe.product.item == itemInfo.item)
                        {
                            return new CraftableItemInfo { button = groupButton, recipe = recipe };
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Mirrors OnPointerEnter and restores the badge even when no recipe was found, as SetData
        /// left it: hidden on a non-interactable frame.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (availableQuantity < requiredQuantity)
            {
                quantitiesBackgroundImage.gameObject.SetActive(interactable);
                craftableIcon.SetActive(false);
                // Runs even when OnPointerEnter started no flicker.
                UIManager.Instance.StopBrightFlicker();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (availableQuantity < requiredQuantity)
            {
                CraftableItemInfo craftInfo = GetCraftableItemInfo();
                if (craftInfo != null)
                {
                    // Tooltips are hidden before the view switches to the craft tab.
                    Utility.HideToolTips(gameObject);
                    UIManager.Instance.craftTabContent.SelectCraftableItem(craftInfo);

                    if (UIManager.Instance.tabSelector.SelectedTabItem != UIManager.Instance.craftTabItem)
                    {
                        // Assigns the craft tab only when another tab is showing, so an
                        // already-selected tab is not reassigned.
                        UIManager.Instance.tabSelector.SelectedTabItem = UIManager.Instance.craftTabItem;
                    }

                    UIManager.Instance.StopBrightFlicker();
                }
            }
        }
    }
}
