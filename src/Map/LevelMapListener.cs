/*
 * Callback contract for pointer events on map cells: the pointer entering or leaving a cell,
 * pressing or releasing a mouse button on it, and dragging with a movement delta.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalmeria.Map
{
    public interface LevelMapListener
    {
        void MouseEnterCell(MapCell cell);
        void MouseExitCell(MapCell cell);
        void MouseDownOnCell(MapCell cell, UnityEngine.EventSystems.PointerEventData.InputButton button);
        void MouseUpOnCell(MapCell cell, UnityEngine.EventSystems.PointerEventData.InputButton button);
        void MouseDragOnCell(MapCell cell, Vector2 delta);
    }
}
