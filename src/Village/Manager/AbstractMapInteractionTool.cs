/*
 * Base behaviour shared by map interaction tools. Mouse down decides whether the next drag may pan
 * the camera: drag must be allowed and the button must not be the left one. The mouse wheel moves
 * the villager selection when UI interaction is permitted. Subclasses override the remaining empty
 * hooks.
 */
using DG.Tweening;
using Jalmeria.Map;
using Jalmeria.UI.VillagerUI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Jalmeria.Village.Manager
{
    public abstract class AbstractMapInteractionTool : MonoBehaviour, MapInteractionTool, LevelMapListener
    {
        private bool dragAuthorized;
        private bool interactWithCellSurfaceOnly;

        /// <summary>
        /// Set on each mouse down and read by every drag that follows.
        /// </summary>
        protected bool canDrag;

        public AbstractMapInteractionTool(bool dragAuthorized, bool interactWithCellSurfaceOnly)
        {
            this.dragAuthorized = dragAuthorized;
            this.interactWithCellSurfaceOnly = interactWithCellSurfaceOnly;
        }

        public bool GetInteractWithCellSurfaceOnly()
        {
            return interactWithCellSurfaceOnly;
        }

        public virtual void MouseDownOnCell(MapCell cell, PointerEventData.InputButton button)
        {
            canDrag = dragAuthorized && button != PointerEventData.InputButton.Left;
        }

        public virtual void MouseDragOnCell(MapCell cell, Vector2 delta)
        {
            if (canDrag)
            {
                // The delta is negated so the map follows the pointer.
                MainCamera.Instance.Move(-delta);
            }
        }

        public virtual void MouseEnterCell(MapCell cell)
        {
        }

        public virtual void MouseExitCell(MapCell cell)
        {
        }

        public virtual void MouseUpOnCell(MapCell cell, PointerEventData.InputButton button)
        {
        }

        public virtual void OnMouseWheel(float value)
        {
            if (InteractionManager.Instance.UIInteractionPermitted)
            {
                // Scrolling down (a negative value) selects the next villager, and any other value
                // selects the previous one.
                if (value < 0)
                {
                    VillagerSelector.Instance.SelectNext();
                }
                else
                {
                    VillagerSelector.Instance.SelectPrevious();
                }
            }
        }

        public virtual void SetSelected(bool selected)
        {

        }
    }
}
