/*
 * Keeps the active map interaction tool and routes mouse-wheel input to it. Switching tools
 * deselects the old one and unregisters it from the level map, then selects and registers the new
 * one. The level map's element colliders are disabled when the new tool interacts with cell
 * surfaces only. The wheel goes first to the current tool, then to any listeners, unless the
 * pointer is over a scroll view.
 */
using UnityEngine;

namespace Jalmeria.Village.Manager
{
  public class MapInteractionManager : MonoBehaviour
  {
    private MapInteractionTool currentTool;
    public SelectionTool selectionTool;
    public MapInteractionManager.MouseWheelListener mouseWheelListeners;
    public bool mouseOverScrollView;

    public void SetSelectedTool(MapInteractionTool tool)
    {
      // Reselecting the current tool does nothing; passing null deselects the old tool and leaves
      // none active.
      if (tool == this.currentTool)
        return;
      if (this.currentTool != null)
      {
        this.currentTool.SetSelected(false);
        Village.Instance.levelMap.RemoveListener(this.currentTool);
      }
      this.currentTool = tool;
      if (this.currentTool == null)
        return;
      this.currentTool.SetSelected(true);
      Village.Instance.levelMap.AddListener(this.currentTool);
      // Tools that interact with cell surfaces only turn element colliders off, and other tools
      // turn them back on.
      Village.Instance.levelMap.DisableElementColliders = this.currentTool.GetInteractWithCellSurfaceOnly();
    }

    public void SelectDefaultTool()
    {
      this.SetSelectedTool(this.selectionTool);
    }

    private void Update()
    {
      // Set from outside while the pointer is over a scroll view, so scrolling that view does not
      // also reach the map.
      if (!this.mouseOverScrollView)
      {
        float axis = Input.GetAxis("Mouse ScrollWheel");
        if (axis != 0)
        {
          if (this.currentTool != null)
            this.currentTool.OnMouseWheel(axis);
          if (this.mouseWheelListeners != null)
            this.mouseWheelListeners(axis);
        }
      }
      
    }

    public delegate void MouseWheelListener(float wheelAxis);
  }
}
