using Jalmeria.Building;
using Jalmeria.Map;
using Jalmeria.Recipe;
using Jalmeria.UI;
using Jalmeria.UI.Tab;
using Jalmeria.UI.Tab.Content;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalmeria.Village.Manager
{
  /// <summary>
  /// Default map tool: a click on a map entity opens the selection tab on that entity's details.
  /// </summary>
  public class SelectionTool : AbstractMapInteractionTool
  {
    /// <summary>
    /// Building kinds that have a details panel. A fishing building is found as a farming
    /// building and keeps its own type.
    /// </summary>
    private static readonly System.Type[] buildingKinds = new System.Type[] { typeof (Dwelling), typeof (Warehouse), typeof (Workshop), typeof (FarmingBuilding) };

    public SelectionTool()
  : base(true, false)
    {
    }

    public override void MouseDownOnCell(MapCell cell, PointerEventData.InputButton button)
    {
      base.MouseDownOnCell(cell, button);
      // A press that may become a drag never selects.
      if (!InteractionManager.Instance.UIInteractionPermitted || this.canDrag)
        return;
      System.Type entityType;
      object entity = this.FindSelectableEntity(cell, out entityType);
      if (entity == null)
        return;
      TabSelector tabSelector = UIManager.Instance.tabSelector;
      // Selecting the open tab again would close the bottom parchment, so the tab is only opened
      // when another one is shown.
      if (tabSelector.SelectedTabItem != tabSelector.selectionTabItem)
        tabSelector.SelectedTabItem = tabSelector.selectionTabItem;
      ((SelectionTabContent) tabSelector.selectionTabItem.content).SetSelectedEntity(entity, entityType);
    }

    /// <summary>
    /// Returns the entity with the type whose name gives its details panel: a villager first, then
    /// a building of a known kind, then a harvestable; null when the cell has none.
    /// </summary>
    private object FindSelectableEntity(MapCell cell, out System.Type entityType)
    {
      VillagerOnMap villagerOnMap = MapUtility.GetEntityComponentInCell<VillagerOnMap>(cell);
      if (villagerOnMap != null)
      {
        entityType = typeof (VillagerOnMap);
        return villagerOnMap;
      }
      foreach (Building.Building building in MapUtility.GetEntityComponentsInCell<Building.Building>(cell))
      {
        foreach (System.Type buildingKind in SelectionTool.buildingKinds)
        {
          Component kind = building.gameObject.GetComponent(buildingKind);
          if (kind != null)
          {
            entityType = kind.GetType();
            return kind;
          }
        }
      }
      Harvestable harvestable = MapUtility.GetEntityComponentInCell<Harvestable>(cell);
      if (harvestable != null)
      {
        entityType = typeof (Harvestable);
        return harvestable;
      }
      entityType = null;
      return null;
    }
  }
}
