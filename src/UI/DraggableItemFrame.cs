/*
 * Makes an item frame draggable. On drag start, a copy of the frame is created under the tooltip
 * layer and follows the pointer at the offset recorded on pointer down, while the original stays
 * in place. The drop target decides the outcome: it calls ItemDropped on the source, which
 * forwards to ItemDroppedListeners, and clears the copy through DestroyDraggedCopy.
 * DragAndDropManager's currentlyDraggedObject marks a drag in progress, and while it is set these
 * frames skip hover highlighting.
 */
using UnityEngine;
using Jalmeria.Item;
using Jalmeria.UI.VillagerUI;
using UnityEngine.EventSystems;
using Jalmeria.Recipe;
using Jalmeria.Audio;

namespace Jalmeria.UI
{
    public class DraggableItemFrame : BasicItemFrame, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        public Sprite defaultBackground;
        public Sprite hoveredBackground;

        /// <summary>
        /// exchangedWithItemInstance is the item the target held before the drop and may be null;
        /// source is the frame that was dragged.
        /// </summary>
        public delegate void OnItemDropped(ItemInstance droppedItemInstance, ItemInstance exchangedWithItemInstance, DraggableItemFrame source);
        public OnItemDropped ItemDroppedListeners;

        private DraggableItemFrame draggedCopy;

        public DraggableItemFrame DraggedCopy
        {
            get { return draggedCopy; }
        }
        private Vector2 dragPosDelta;

        protected virtual bool CanBeginDrag()
        {
            return true;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if(CanDrag())
            {
                // The copy keeps its world position so it starts exactly over the original. Its
                // tooltips are removed and its graphics stop catching raycasts, so the pointer
                // reaches the drop target underneath.
                draggedCopy = Instantiate(this, ToolTipLayer.Instance.transform, true);
                ToolTipDisplayer[] tooltips = draggedCopy.GetComponentsInChildren<ToolTipDisplayer>();
                foreach (ToolTipDisplayer t in tooltips)
                {
                    Destroy(t);
                }
                UnityEngine.UI.Graphic[] graphics = draggedCopy.GetComponentsInChildren<UnityEngine.UI.Graphic>();
                foreach (UnityEngine.UI.Graphic g in graphics)
                {
                    g.raycastTarget = false;
                }

                DragAndDropManager.Instance.currentlyDraggedObject = gameObject;
            }           
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (CanDrag())
            {
                // Keeps the grab point under the cursor. For example, grabbing 10 px right of the
                // pivot keeps the copy's pivot 10 px left of the pointer.
                draggedCopy.transform.position = eventData.position - dragPosDelta; ;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            DestroyDraggedCopy(this);
        }      

        /// <summary>
        /// Static so that a drop target can clear the source's copy; it also resets the manager's
        /// dragged object. Does nothing when no copy exists.
        /// </summary>
        public static void DestroyDraggedCopy(DraggableItemFrame frame)
        {
            if(frame.DraggedCopy != null)
            {
                Destroy(frame.DraggedCopy.gameObject);
                DragAndDropManager.Instance.currentlyDraggedObject = null;
            }
        }

        public virtual void ItemDropped(ItemInstance exchangedWithItemInstance)
        {
            if (ItemDroppedListeners != null)
            {
                ItemDroppedListeners(ItemInstance, exchangedWithItemInstance, this);
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            if (ReactToPointerEnter())
            {
                backgroundImage.sprite = hoveredBackground;
            }          
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            if (ReactToPointerEnter())
            {
                backgroundImage.sprite = defaultBackground;
            }           
        }

        /// <summary>
        /// Hover feedback happens only while nothing is being dragged and this frame holds
        /// something draggable.
        /// </summary>
        protected bool ReactToPointerEnter()
        {
            return DragAndDropManager.Instance.currentlyDraggedObject == null && CanDrag();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            dragPosDelta = eventData.position - (Vector2)transform.position;
        }

        protected virtual bool CanDrag()
        {
            return itemInstance != null;
        }
    }
}
