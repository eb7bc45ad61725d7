/*
 * One villager slot of a dwelling on the map; it accepts villagers dragged from the homeless list
 * or from another slot. Hover handlers ask DragAndDropManager what is being dragged and record
 * this slot as that item's hoveredSlot, so the source knows where it was dropped. On release, the
 * source swaps villagers with the hovered slot, or empties itself if released outside any slot.
 * SetVillager writes into the parent DwellingUIOnMap's array, so slotIndex must be valid.
 */
using Jalmeria.Building;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.MapUI
{
    public class DwellingVillagerSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
    {
        public UnityEngine.Material defaultMaterial;
        public UnityEngine.Material hoveredMaterial;
        public SpriteRenderer villagerSprite;
        /// <summary>
        /// Set on the dragged copy by the slot under the pointer and read by the source at drag
        /// end; null means it is not over a slot.
        /// </summary>
        public DwellingVillagerSlot hoveredSlot;
        public int slotIndex;
        
        private SpriteRenderer backgroundSprite;
        private Villager villager;

        private DwellingVillagerSlot draggedCopy;
        private Vector2 dragPosDelta;

        private void Awake()
        {
            backgroundSprite = GetComponent<SpriteRenderer>();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            HomelessVillagerListItem homelessItem = DragAndDropManager.Instance.GetDraggedComponent<HomelessVillagerListItem>();
            if (homelessItem != null)
            {
                homelessItem.hoveredSlot = this;
                backgroundSprite.material = hoveredMaterial;
            }
            else
            {
                DwellingVillagerSlot dragged = DragAndDropManager.Instance.GetDraggedComponent<DwellingVillagerSlot>();
                if (dragged != null)
                {
                    dragged.hoveredSlot = this;
                    // No highlight when the dragged villager is already in this slot, for example
                    // when hovering back over the source slot.
                    if (dragged.villager != villager)
                    {
                        backgroundSprite.material = hoveredMaterial;
                    }
                }
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            HomelessVillagerListItem homelessItem = DragAndDropManager.Instance.GetDraggedComponent<HomelessVillagerListItem>();
            if (homelessItem != null)
            {
                homelessItem.hoveredSlot = null;
                backgroundSprite.material = defaultMaterial;
            }
            else
            {
                DwellingVillagerSlot dragged = DragAndDropManager.Instance.GetDraggedComponent<DwellingVillagerSlot>();
                if (dragged != null)
                {
                    dragged.hoveredSlot = null;
                    if (dragged.villager != villager)
                    {
                        backgroundSprite.material = defaultMaterial;
                    }
                }
            }
        }

        public void SetVillager(Villager villager)
        {
            this.villager = villager;
            villagerSprite.sprite = villager == null ? null : villager.portrait;
            // Keeps the dwelling's data in step with the display; null empties that entry.
            GetComponentInParent<DwellingUIOnMap>().GetDwelling().villagers[slotIndex] = villager;
            backgroundSprite.material = defaultMaterial;
        }

        public Villager GetVillager()
        {
            return villager;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (villager != null)
            {
                // The copy's villager is set so that hover checks can compare it with each slot's
                // villager.
                draggedCopy = DragAndDropManager.Instance.ManageOnBeginDragForUIOnMap(gameObject).GetComponent<DwellingVillagerSlot>();
                draggedCopy.villager = villager;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (villager != null)
            {
                draggedCopy.transform.position = eventData.position - dragPosDelta;
            }
        }

        //stocker le hoveredSlot
        public void OnEndDrag(PointerEventData eventData)
        {
            if (villager != null)
            {
                // The target is read before the copy that stores it is destroyed.
                hoveredSlot = draggedCopy.hoveredSlot;
                Destroy(draggedCopy.gameObject);
                DragAndDropManager.Instance.currentlyDraggedObject = null;
                if (hoveredSlot != null)
                {//On drop in a slot :
                    if (hoveredSlot.villager != villager)
                    {//If it's not the same villager :
                        // Swap: the target takes this villager, and this slot takes the target's
                        // previous villager, which is null when the target was empty.
                        Villager prevVillager = hoveredSlot.GetVillager();
                        hoveredSlot.SetVillager(villager);
                        SetVillager(prevVillager);

                        // Rest is recomputed for both villagers; this slot's new villager may be
                        // null, but the target's cannot be, since it was checked non-null above.
                        if (villager != null)
                        {
                            villager.restPercentage = Village.Village.Instance.GetRestPercentage(villager);
                        }
                        hoveredSlot.villager.restPercentage = Village.Village.Instance.GetRestPercentage(hoveredSlot.villager);

                        //if selected villager is swapped update the ui component list
                        VillagerSelector.Instance.UpdateSelectedVillagerComponent();
                    }

                    // Cleared so the stale target does not carry over to the next drag.
                    hoveredSlot = null;
                }
                else
                {//On drop outside a slot :
                    // Dropping outside any slot evicts the villager, who then appears in the
                    // homeless list.
                    SetVillager(null);
                    UIManager.Instance.houseTabContent.UpdateHomelessVillagersList();
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            dragPosDelta = eventData.position - (Vector2)transform.position;
        }
    }
}
