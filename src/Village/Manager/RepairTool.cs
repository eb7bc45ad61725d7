using Jalmeria.Map;
using Jalmeria.UI.Tab.Content;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalmeria.Village.Manager
{
  /// <summary>
  /// Repair mode tool: a click on a damaged building selects it in the repair tab.
  /// </summary>
  public class RepairTool : AbstractMapInteractionTool
  {
    public RepairTabContent repairTabContent;

    public RepairTool()
  : base(true, false)
    {
    }

    public override void MouseDownOnCell(MapCell cell, PointerEventData.InputButton button)
    {
      base.MouseDownOnCell(cell, button);
      // A press that may become a drag never selects.
      if (!InteractionManager.Instance.UIInteractionPermitted || this.canDrag)
        return;
      Building.Building building = MapUtility.GetEntityComponentInCell<Building.Building>(cell);
      // Only finished buildings missing structure can be repaired.
      if (building == null || !Utility.IsRepairable(building))
        return;
      // The tab unmarks the previous building, so the new one is marked after it is selected.
      this.repairTabContent.SelectBuilding(building);
      Utility.SetBuildingSelected(building, true);
    }
  }
}
