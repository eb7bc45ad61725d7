/*
 * Forwards pointer down, up, enter, exit and drag events received by a sprite to the MapCell found
 * among its parents, so a pointer on any sprite of a cell reaches that cell.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalmeria.Map
{
    [DisallowMultipleComponent]
    public class SelectableMapSprite : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IDragHandler
    {
        private MapCell cell;
        private MapCell Cell
        {
            get
            {
                // The parent lookup runs lazily on first access and is cached; while no MapCell is
                // found, the lookup repeats on each access.
                if (cell == null)
                    cell = GetComponentInParent<MapCell>();

                return cell;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Cell.OnPointerDown(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Cell.OnPointerUp(eventData);
        }
        
        public void OnPointerEnter(PointerEventData eventData)
        {
            Cell.OnPointerEnter(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Cell.OnPointerExit(eventData);
        }
        
        public void OnDrag(PointerEventData eventData)
        {
            Cell.OnDrag(eventData);
        }
    }
}
