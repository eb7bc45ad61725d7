/*
 * Lets a homeless villager's list entry be dragged onto a dwelling slot to house that villager.
 * Pointer down records the grab offset, and begin drag gets a moving copy from the drag manager.
 * End drag reads the slot recorded on that copy, destroys the copy and assigns the villager to the
 * slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Jalmeria.UI.MapUI;
using Jalmeria.UI.Tab.Content;

namespace Jalmeria.UI.VillagerUI
{
    public class HomelessVillagerListItem : VillagerListItem, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public DwellingVillagerSlot hoveredSlot;
        private HomelessVillagerListItem draggedCopy;

        private Vector2 dragPosDelta;

        public void OnBeginDrag(PointerEventData eventData)
        {
            draggedCopy = DragAndDropManager.Instance.ManageOnBeginDrag(gameObject).GetComponent<HomelessVillagerListItem>();
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Subtracting the grab offset keeps the copy at the same point under the pointer where
            // it was grabbed.
            draggedCopy.transform.position = eventData.position - dragPosDelta;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            hoveredSlot = draggedCopy.hoveredSlot;
            Destroy(draggedCopy.gameObject);
            DragAndDropManager.Instance.currentlyDraggedObject = null;

            if (hoveredSlot != null)
            {
                // A villager already in the slot is replaced. Both villagers then get their rest
                // percentage recomputed for their new housing.
                Village.Villager prevVillager = hoveredSlot.GetVillager();

                hoveredSlot.SetVillager(villager);

                if (prevVillager != null)
                    prevVillager.restPercentage = Village.Village.Instance.GetRestPercentage(prevVillager);

                villager.restPercentage = Village.Village.Instance.GetRestPercentage(villager);

                // The selected villager view and the homeless list are refreshed only after the
                // slot and rest values have changed.
                VillagerSelector.Instance.UpdateSelectedVillagerComponent();
                GetComponentInParent<HouseTabContent>().UpdateHomelessVillagersList();

                hoveredSlot = null;
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            // Do nothing
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            dragPosDelta = eventData.position - (Vector2)transform.position;
        }
    }
}
