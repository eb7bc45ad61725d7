using FMODUnity;
using Jalmeria.Map;
using Jalmeria.Map.Plant;
using Jalmeria.Map.Renderer;
using Jalmeria.Recipe;
using Jalmeria.UI.Tab.Content;
using Jalmeria.UI.VillagerUI;
using System.Collections.Generic;
using Jalmeria.Item.Tool;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalmeria.Village.Manager
{
  /// <summary>
  /// Map tool that selects and outlines the recyclable under the cursor and recycles it on click,
  /// spending villager time and tool uses and sending the products to storage.
  /// </summary>
  public class RecycleTool : AbstractMapInteractionTool
  {
    public RecycleTabContent recycleTabContent;
    private IRecyclable hoveredRecyclable;
    private MapCell hoveredCell;

    public RecycleTool()
  : base(true, false)
    {
    }

    public override void MouseEnterCell(MapCell cell)
    {
      if (!InteractionManager.Instance.UIInteractionPermitted)
        return;
      this.hoveredCell = cell;
      // The tab is updated even when nothing is recyclable, so it is cleared on empty cells.
      this.hoveredRecyclable = this.FindRecyclable(cell);
      this.recycleTabContent.SetSelectedRecyclable(this.hoveredRecyclable);
      this.UpdateHoveredRecyclableGraphicFeedback();
    }

    public override void MouseExitCell(MapCell cell)
    {
      if (!InteractionManager.Instance.UIInteractionPermitted)
        return;
      this.hoveredCell = null;
      IRecyclable recyclable = this.FindRecyclable(cell);
      if ((Object) recyclable != null)
        this.SetGraphicFeedback(recyclable, false, 0);
      this.hoveredRecyclable = null;
    }

    public override void MouseDownOnCell(MapCell cell, PointerEventData.InputButton button)
    {
      base.MouseDownOnCell(cell, button);
      // A press that may become a drag never recycles.
      if (!InteractionManager.Instance.UIInteractionPermitted || this.canDrag)
        return;
      IRecyclable recyclable = this.FindRecyclable(cell);
      if ((Object) recyclable == null)
        return;
      // The tab checks its own selection, so the clicked recyclable must be the selected one.
      if (recyclable != this.hoveredRecyclable)
      {
        this.hoveredRecyclable = recyclable;
        this.recycleTabContent.SetSelectedRecyclable(recyclable);
      }
      this.RecycleIfPossible(recyclable);
    }

    private IRecyclable FindRecyclable(MapCell cell)
    {
      foreach (IRecyclable recyclable in MapUtility.GetEntityComponentsInCell<IRecyclable>(cell))
      {
        MapEntity mapEntity = ((MonoBehaviour) recyclable).GetComponent<MapEntity>();
        // First match wins; the entity must physically occupy the cell's centre, water centre or
        // terrain, not just touch it.
        if (MapUtility.PhysicallyOccupiesCenter(mapEntity, cell) || MapUtility.PhysicallyOccupiesWaterCenter(mapEntity, cell) || MapUtility.PhysicallyOccupiesTerrain(mapEntity, cell))
          return recyclable;
      }
      return null;
    }

    private void RecycleIfPossible(IRecyclable recyclable)
    {
      if (!this.recycleTabContent.CanRecycle(true))
        return;
      // Marked before recycling so hover feedback and the tab skip it while it fades out.
      recyclable.SetRecycled(true);
      this.Recycle(VillagerSelector.Instance.SelectedVillager, recyclable);
    }

    public static int GetRequiredTime(Villager villager, IRecyclable recyclable)
    {
      SkillRequirement skillRequirement = recyclable.GetRecycleSkillRequirement();
      float timeFactor = 1f;
      // The tool's time factor applies only when the skill needs a tool and the equipped tool is
      // of that category; otherwise the factor stays 1.
      if (skillRequirement.skill != null && skillRequirement.skill.requireTool != null && villager.EquippedTool != null && villager.EquippedTool.Item.GetComponent<Jalmeria.Item.Tool.Tool>().category == skillRequirement.skill.requireTool)
        timeFactor = villager.EquippedTool.Item.GetComponent<Jalmeria.Item.Tool.Tool>().timeFactor;
      return Utility.GetRequiredTime(recyclable.GetRecycleTime(), Utility.GetProgress(villager, skillRequirement.skill), timeFactor);
    }

    private void Recycle(Villager villager, IRecyclable recyclable)
    {
      MapEntity recycledEntity = ((MonoBehaviour) recyclable).GetComponent<MapEntity>();
      LevelMap levelMap = Village.Instance.levelMap;
      SkillRequirement skillRequirement = recyclable.GetRecycleSkillRequirement();
      int requiredTime = GetRequiredTime(villager, recyclable);
      VillagerSelector.Instance.SpendTime(requiredTime, skillRequirement);

      PlantUtil.AddNextEntity(recyclable.GetEntityAfterRecycling(), recycledEntity, levelMap, MapEntityRenderer.DEFAULT_FADE_DURATION);

      // Wear applies whenever the skill needs a tool, whatever tool is equipped.
      if (skillRequirement.skill != null && skillRequirement.skill.requireTool != null)
      {
        ToolInstance toolInstance = villager.EquippedTool.GetComponent<ToolInstance>();
        toolInstance.remainingUses -= recyclable.GetRecycleRequiredToolUses();
        // A tool at zero uses is destroyed and unequipped; the panel is refreshed either way.
        if (toolInstance.remainingUses <= 0)
        {
          Object.Destroy(toolInstance.gameObject);
          villager.EquippedTool = null;
        }
        VillagerSelector.Instance.selectedVillagerPanel.toolItemFrame.ItemInstance = villager.EquippedTool;
      }
      // A recycled building leaves the village's lists at once, so nothing is stored in a
      // warehouse that is going away.
      Building.Building building = recycledEntity as Building.Building;
      if (building != null)
        Village.Instance.BuildingDestroyed(building);
      RecyclingProduct[] products = recyclable.GetRecycleProducts();
      for (int index = 0; index < products.Length; ++index)
      {
        RecyclingProduct recyclingProduct = products[index];
        ItemOnMap itemOnMap = Object.Instantiate(recyclingProduct.itemEntity);
        itemOnMap.Quantity = recyclingProduct.quantity;
        levelMap.AddEntity(itemOnMap.GetComponent<MapEntity>(), recycledEntity.positionOnMap.x, recycledEntity.positionOnMap.y, true);
        MapEntityRenderer itemRenderer = itemOnMap.GetComponent<MapEntityRenderer>();
        itemRenderer.FadeIn(0.2f);
        // Each product starts its flight 0.3 s after the previous one.
        new FlyingItem(itemOnMap, Village.Instance.stockManager.GetStorageCell(itemOnMap, true).Position, Village.Instance.stockManager, index * 0.3f);
      }
      this.SetGraphicFeedback(recyclable, false, 0);
      MapUtility.RemoveMapEntityWithFadeOut(recycledEntity, levelMap, true, MapEntityRenderer.DEFAULT_FADE_DURATION);
      this.recycleTabContent.SetSelectedRecyclable(null);
      if (Village.Instance.villageItemsChanged != null)
        Village.Instance.villageItemsChanged.Invoke();
      RuntimeManager.PlayOneShot(recyclable.GetRecycledSound());
    }

    private void SetGraphicFeedback(IRecyclable recyclable, bool marked, int colorIndex = 0)
    {
      List<SpriteRenderer> sprites = ((MonoBehaviour) recyclable).GetComponent<MapEntityRenderer>().GetSprites(Village.Instance.levelMap);
      foreach (SpriteRenderer spriteRenderer in sprites)
      {
        OutlineEffect.Outline outline = spriteRenderer.gameObject.GetComponent<OutlineEffect.Outline>();
        if (marked)
        {
          if (outline == null)
            outline = spriteRenderer.gameObject.AddComponent<OutlineEffect.Outline>();
          // Colour 1 means recyclable now, 2 means not; unmarking removes the outline component
          // entirely.
          outline.color = colorIndex;
        }
        else if (outline != null)
          Object.Destroy(outline);
      }
    }

    public void UpdateHoveredRecyclableGraphicFeedback()
    {
      if (!((Object) this.hoveredRecyclable != null) || this.hoveredRecyclable.IsRecycled())
        return;
      this.SetGraphicFeedback(this.hoveredRecyclable, true, this.recycleTabContent.CanRecycle(false) ? 1 : 2);
    }

    private void LateUpdate()
    {
      // Re-checked each frame, as the entity under a still cursor may change (for example after a
      // recycle). The tab is only told of a change, as selecting rebuilds its product list.
      if (!(this.hoveredCell != null))
        return;
      IRecyclable recyclable = this.FindRecyclable(this.hoveredCell);
      if (recyclable != this.hoveredRecyclable)
      {
        this.hoveredRecyclable = recyclable;
        this.recycleTabContent.SetSelectedRecyclable(this.hoveredRecyclable);
      }
      this.UpdateHoveredRecyclableGraphicFeedback();
    }

    /// <summary>
    /// Runs the exit logic on the hovered cell so its outline is cleared.
    /// </summary>
    public void RemoveGraphicFeedback()
    {
      if (!(this.hoveredCell != null))
        return;
      this.MouseExitCell(this.hoveredCell);
    }
  }
}
