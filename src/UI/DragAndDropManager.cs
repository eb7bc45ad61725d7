/*
 * Singleton that creates the visual copy that follows the pointer during a drag and records it as
 * currentlyDraggedObject. UI elements are cloned into draggedObjectsLayer, with their tooltip
 * displayers removed and raycast targeting turned off. Map elements are cloned under the
 * UIOnMapManager, with their colliders removed and their sprite sorting raised. Callers read the
 * copy through GetDraggedComponent.
 */
using Jalmeria.UI;
using Jalmeria.UI.MapUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI
{
    public class DragAndDropManager : MonoBehaviour
    {
        private static DragAndDropManager instance;

        public Transform draggedObjectsLayer;

        public GameObject currentlyDraggedObject;

        public static DragAndDropManager Instance
        {
            get
            {
                return instance;
            }
        }

        private void Awake()
        {
            instance = this;
        }

        public T GetDraggedComponent<T>() where T : MonoBehaviour
        {
            if (currentlyDraggedObject == null)
                return null;

            return currentlyDraggedObject.GetComponent<T>();
        }

        public GameObject ManageOnBeginDrag(GameObject gameObject)
        {
            // Passing true keeps the copy at the original's world position under its new parent.
            GameObject newDraggedObject = Instantiate(gameObject, draggedObjectsLayer, true);

            var tooltipDisplayers = newDraggedObject.GetComponentsInChildren<ToolTipDisplayer>();

            foreach (var tooltipDisplayer in tooltipDisplayers)
            {
                Destroy(tooltipDisplayer);
            }

            var graphics = newDraggedObject.GetComponentsInChildren<Graphic>();
            foreach (var graphic in graphics)
            {
                // Stops the copy under the pointer from catching raycasts meant for drop targets
                // beneath it.
                graphic.raycastTarget = false;
            }

            currentlyDraggedObject = newDraggedObject;
            return newDraggedObject;
        }

        public GameObject ManageOnBeginDragForUIOnMap(GameObject gameObject)
        {
            GameObject newDraggedObject = Instantiate(gameObject, UIOnMapManager.Instance.transform, true);

            // Remove raycasting
            var colliders = newDraggedObject.GetComponentsInChildren<Collider2D>();
            foreach (var collider in colliders)
            {
                Destroy(collider);
            }

            // Raise sorting order
            var spriteRenderers = newDraggedObject.GetComponentsInChildren<SpriteRenderer>();

            foreach (var spriteRenderer in spriteRenderers)
            {
                // E.g. a sprite at order 2 becomes 12, which draws it above map sprites with a
                // lower order.
                spriteRenderer.sortingOrder += 10;
            }

            currentlyDraggedObject = newDraggedObject;
            return newDraggedObject;
        }
    }
}
