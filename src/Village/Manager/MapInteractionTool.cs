/*
 * Map cell listener extended with a surface-only interaction flag, a selection toggle and
 * mouse-wheel input.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalmeria.Village.Manager
{
    public interface MapInteractionTool : Jalmeria.Map.LevelMapListener
    {
        bool GetInteractWithCellSurfaceOnly();

        void SetSelected(bool selected);

        void OnMouseWheel(float value);
    }
}
