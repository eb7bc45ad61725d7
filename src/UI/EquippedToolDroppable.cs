/*
 * Shows the tool equipped by the villager of the parent VillagerPanel and accepts dropped tool
 * items. A drop swaps items: the source receives this frame's previous tool through ItemDropped,
 * this frame and the villager take the dropped tool, and the source's drag copy is cleared.
 * Dragging out of this frame works the other way round, with the target calling the overridden
 * ItemDropped. The background sprite depends on whether a tool is present, whether the frame is
 * hovered, and whether the tool fits a required category.
 */
using UnityEngine;
using Jalmeria.Item.Tool;
using Jalmeria.Village;
using Jalmeria.UI.VillagerUI;
using UnityEngine.EventSystems;
using Jalmeria.Audio;
using Jalmeria.Item;
using UnityEngine.UI;

namespace Jalmeria.UI
{
    public class EquippedToolDroppable : DraggableItemFrame, IDropHandler
    {
        public Sprite noToolBackground;
        public Sprite toolBackground;
        public Sprite noToolHoveredBackground;
        public Sprite toolHoveredBackground;
        public Sprite noToolBackgroundKO;
        public Sprite toolBackgroundKO;
        public Sprite noToolHoveredBackgroundKO;
        public Sprite toolHoveredBackgroundKO;
        public Text toolHealthText;

        public void OnDrop(PointerEventData eventData)
        {
            if (DropAccepted(eventData))
            {
                DraggableItemFrame source = eventData.pointerDrag.GetComponent<DraggableItemFrame>();
                // The source's item is read before ItemDropped, because the source may replace its
                // item or destroy itself in that call.
                ItemInstance sourceExchangedItemInstance = source.ItemInstance;
                source.ItemDropped(itemInstance);

                ItemInstance = sourceExchangedItemInstance;
                Villager.EquippedTool = sourceExchangedItemInstance;
                backgroundImage.sprite = DefaultBackground;

                // Removes the source's floating copy and ends the manager's drag state.
                DestroyDraggedCopy(source);

                FMODUnity.RuntimeManager.PlayOneShot(AudioManager.Instance.dropToolSound);
                // Refreshes the selected villager's views so the change shows there too.
                VillagerSelector.Instance.UpdateSelectedVillagerComponent();
                VillagerSelector.Instance.UpdateOpenParchment();
            }
        }

        /// <summary>
        /// Only frames other than this one, carrying an item with a Tool component, are accepted;
        /// an empty frame carries none.
        /// </summary>
        private bool DropAccepted(PointerEventData eventData)
        {
            if (eventData.pointerDrag != null)
            {
                DraggableItemFrame source = eventData.pointerDrag.GetComponent<DraggableItemFrame>();
                if (source != null && source != this && source.ItemInstance != null)
                {
                    Tool t = source.ItemInstance.Item.GetComponent<Tool>();
                    if (t != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs when this frame was the drag source: it takes whatever the target held, possibly
        /// null, and equips it on the villager.
        /// </summary>
        public override void ItemDropped(ItemInstance exchangedWithItemInstance)
        {
            base.ItemDropped(exchangedWithItemInstance);
            ItemInstance = exchangedWithItemInstance;
            Villager.EquippedTool = exchangedWithItemInstance;
        }

        /// <summary>
        /// Looked up on each access from the parent VillagerPanel, so this frame must stay a direct
        /// child of one.
        /// </summary>
        private Villager Villager
        {
            get { return transform.parent.GetComponent<VillagerPanel>().GetVillager(); }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            if (ReactToPointerEnter())
            {
                backgroundImage.sprite = itemInstance == null ? noToolHoveredBackground : toolHoveredBackground;
            }            
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            if (ReactToPointerEnter())
            {
                backgroundImage.sprite = DefaultBackground;
            }            
        }

        private Sprite DefaultBackground
        {
            get
            {
                return itemInstance == null ? noToolBackground : toolBackground;
            }
        }

        /// <summary>
        /// Compares the selected villager's equipped category with the requirement; a null
        /// requirement always gives the normal background. For example, requiring category A while
        /// B is equipped shows toolBackgroundKO.
        /// </summary>
        public void SetRequiredToolCategory(ToolCategory requiredToolCategory)
        {
            ToolCategory equippedCategory = Recipe.RecipeUtility.GetEquippedToolCategory(VillagerSelector.Instance.SelectedVillager);
            if (requiredToolCategory == null || equippedCategory == requiredToolCategory)
            {
                backgroundImage.sprite = DefaultBackground; 
            }
            else
            {
                backgroundImage.sprite = itemInstance == null ? noToolBackgroundKO : toolBackgroundKO;
            }
        }

        /// <summary>
        /// The health text is shown and refreshed only when a tool is present. The background is
        /// recomputed last from the new item, which drops any hover or KO sprite.
        /// </summary>
        protected override void SetItemInstance(ItemInstance itemInstance)
        {
            base.SetItemInstance(itemInstance);
            itemIcon.gameObject.SetActive(itemInstance != null);
            toolHealthText.gameObject.SetActive(itemInstance != null);
            if (itemInstance != null)
            {
                Utility.UpdateToolHealthText(itemInstance, toolHealthText);
            }
            backgroundImage.sprite = DefaultBackground;
        }
    }
}
