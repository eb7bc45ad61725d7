/*
 * Lets the selected villager harvest map entities under the mouse. Hovering finds a harvestable in
 * the cell, shows it in the harvest tab and outlines it, colour 1 when the tab allows harvesting
 * and 2 otherwise. LateUpdate repeats this each frame for the hovered cell. A click that passes
 * the tab's check spends villager time and swaps in the after-extraction entity. It also wears the
 * required tool, spawns products that fly to storage, fells or fades the entity, and notifies
 * listeners and counted events before playing a sound.
 */
using FMODUnity;
using Jalmeria.Map;
using Jalmeria.Map.Plant;
using Jalmeria.Map.Renderer;
using Jalmeria.Recipe;
using Jalmeria.UI;
using Jalmeria.UI.Tab.Content;
using Jalmeria.UI.VillagerUI;
using System.Collections.Generic;
using Jalmeria.Item.Tool;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalmeria.Village.Manager
{
  public class HarvestTool : AbstractMapInteractionTool
  {
    /// <summary>
    /// Plain delegate invoked with each harvested entity after it is processed.
    /// </summary>
    public HarvestTool.OnHarvest harvestListeners;
    /// <summary>
    /// Per-harvestable counters; an event fires on the harvest whose count equals its onlyNthTime.
    /// </summary>
    public HarvestEvent[] harvestEvents;
    public HarvestTabContent harvestTabContent;
    private Harvestable hoveredHarvestable;
    private MapCell hoveredCell;

    public HarvestTool()
  : base(true, false)
    {
    }

    public override void MouseEnterCell(MapCell cell)
    {
      if (!InteractionManager.Instance.UIInteractionPermitted)
        return;
      this.hoveredCell = cell;
      this.hoveredHarvestable = this.FindHarvestableEntity(cell);
      this.harvestTabContent.SetSelectedHarvestable(this.hoveredHarvestable);
      this.UpdateHoveredHarvestableGraphicFeedback();
    }

    public override void MouseExitCell(MapCell cell)
    {
      if (!InteractionManager.Instance.UIInteractionPermitted)
        return;
      this.hoveredCell = null;
      Harvestable harvestableEntity = this.FindHarvestableEntity(cell);
      if (harvestableEntity != null)
        this.SetGraphicFeedback(harvestableEntity, false, 0);
      this.hoveredHarvestable = null;
    }

    public override void MouseDownOnCell(MapCell cell, PointerEventData.InputButton button)
    {
      base.MouseDownOnCell(cell, button);
      if (!InteractionManager.Instance.UIInteractionPermitted || this.canDrag)
        return;
      Harvestable harvestableEntity = this.FindHarvestableEntity(cell);
      if (!(harvestableEntity != null))
        return;
      this.HarvestIfPossible(harvestableEntity);
    }

    /// <summary>
    /// Returns the first harvestable whose entity physically occupies the cell's centre, water
    /// centre or terrain; entities that touch the cell otherwise are skipped, and null means none
    /// matched.
    /// </summary>
    private Harvestable FindHarvestableEntity(MapCell cell)
    {
      foreach (Harvestable harvestable in MapUtility.GetEntityComponentsInCell<Harvestable>(cell))
      {
        MapEntity mapEntity = harvestable.GetComponent<MapEntity>();
        if (MapUtility.PhysicallyOccupiesCenter(mapEntity, cell) || MapUtility.PhysicallyOccupiesWaterCenter(mapEntity, cell) || MapUtility.PhysicallyOccupiesTerrain(mapEntity, cell))
          return harvestable;
      }
      return null;
    }

    private void HarvestIfPossible(Harvestable harvestable)
    {
      // CanHarvest(true) gates the click; the flag is set before harvesting so hover feedback
      // stops outlining this entity.
      if (!this.harvestTabContent.CanHarvest(true))
        return;
      harvestable.harvested = true;
      this.Harvest(VillagerSelector.Instance.SelectedVillager, harvestable);
    }

    /// <summary>
    /// Scales the base time by the villager's progress in the required skill and by a tool factor.
    /// The factor is 1 unless the skill needs a tool category and the equipped tool is of that
    /// category, in which case the tool's timeFactor applies.
    /// </summary>
    public static int GetRequiredTime(Villager villager, Harvestable harvestable)
    {
      float timeFactor = 1f;
      if (harvestable.skillRequirement.skill != null && harvestable.skillRequirement.skill.requireTool != null && villager.EquippedTool != null && villager.EquippedTool.Item.GetComponent<Jalmeria.Item.Tool.Tool>().category == harvestable.skillRequirement.skill.requireTool)
        timeFactor = villager.EquippedTool.Item.GetComponent<Jalmeria.Item.Tool.Tool>().timeFactor;
      return Utility.GetRequiredTime(harvestable.time, Utility.GetProgress(villager, harvestable.skillRequirement.skill), timeFactor);
    }

    private void Harvest(Villager villager, Harvestable harvestable)
    {
      MapEntity harvestedEntity = harvestable.GetComponent<MapEntity>();
      LevelMap levelMap = Village.Instance.levelMap;
      int requiredTime = GetRequiredTime(villager, harvestable);
      VillagerSelector.Instance.SpendTime(requiredTime, harvestable.skillRequirement);

      PlantUtil.AddNextEntity(harvestable.entityAfterExtraction, harvestedEntity, levelMap, MapEntityRenderer.DEFAULT_FADE_DURATION);

      if (harvestable.skillRequirement.skill != null && harvestable.skillRequirement.skill.requireTool != null)
      {
        // Precondition: a tool is equipped whenever the skill requires one. It is destroyed and
        // unequipped once its uses reach zero, and the panel frame is refreshed in both cases.
        ToolInstance toolInstance = villager.EquippedTool.GetComponent<ToolInstance>();
        --toolInstance.remainingUses;
        if (toolInstance.remainingUses <= 0)
        {
          Object.Destroy(toolInstance.gameObject);
          villager.EquippedTool = null;
        }
        VillagerSelector.Instance.selectedVillagerPanel.toolItemFrame.ItemInstance = villager.EquippedTool;
      }
      // Each product spawns on the harvested entity's position and flies to its storage cell; the
      // last FlyingItem argument grows by 0.3 per product (0, 0.3, 0.6...).
      for (int index = 0; index < harvestable.products.Length; ++index)
      {
        HarvestProduct harvestProduct = harvestable.products[index];
        ItemOnMap itemOnMap = Object.Instantiate(harvestProduct.itemEntity);
        itemOnMap.Quantity = harvestProduct.quantity;
        levelMap.AddEntity(itemOnMap.GetComponent<MapEntity>(), harvestedEntity.positionOnMap.x, harvestedEntity.positionOnMap.y, true);
        MapEntityRenderer itemRenderer = itemOnMap.GetComponent<MapEntityRenderer>();
        itemRenderer.FadeIn(0.2f);
        new FlyingItem(itemOnMap, Village.Instance.stockManager.GetStorageCell(itemOnMap, true).Position, Village.Instance.stockManager, index * 0.3f);
      }
      this.SetGraphicFeedback(harvestable, false, 0);
      Fallable fallable = harvestable.GetComponent<Fallable>();
      // The int overload of Random.Range excludes the maximum, giving 0 or 1, so the fall
      // direction is -1 or 1.
      if (fallable != null)
        fallable.FallAndFade(levelMap, Random.Range(0, 2) * 2 - 1, 1.5f, 1.25f);
      else
        MapUtility.RemoveMapEntityWithFadeOut(harvestedEntity, levelMap, true, MapEntityRenderer.DEFAULT_FADE_DURATION);
      if (this.harvestListeners != null)
        this.harvestListeners(harvestable);
      this.harvestTabContent.SetSelectedHarvestable(null);
      if (Village.Instance.villageItemsChanged != null)
        Village.Instance.villageItemsChanged.Invoke();
      this.CallHarvestEvents(harvestable);
      RuntimeManager.PlayOneShot(harvestable.harvestedSound);
    }

    /// <summary>
    /// Matches by name, so any harvestable with the event's name counts; the counter keeps rising
    /// past onlyNthTime, so each event fires at most once.
    /// </summary>
    private void CallHarvestEvents(Harvestable harvestable)
    {
      for (int index = 0; index < this.harvestEvents.Length; ++index)
      {
        if (this.harvestEvents[index].harvestable.name == harvestable.name)
        {
          ++this.harvestEvents[index].callCount;
          if (this.harvestEvents[index].callCount == this.harvestEvents[index].onlyNthTime)
            this.harvestEvents[index].onHarvest.Invoke();
        }
      }
    }

    /// <summary>
    /// Marking adds or recolours an Outline on every sprite of the entity; unmarking destroys any
    /// Outline found.
    /// </summary>
    private void SetGraphicFeedback(Harvestable entity, bool marked, int colorIndex = 0)
    {
      List<SpriteRenderer> sprites = entity.GetComponent<MapEntityRenderer>().GetSprites(Village.Instance.levelMap);
      foreach (SpriteRenderer spriteRenderer in sprites)
      {
        OutlineEffect.Outline outline = spriteRenderer.gameObject.GetComponent<OutlineEffect.Outline>();
        if (marked)
        {
          if (outline == null)
            outline = spriteRenderer.gameObject.AddComponent<OutlineEffect.Outline>();
          outline.color = colorIndex;
        }
        else if (outline != null)
          Object.Destroy(outline);
      }
    }

    private void SetGraphicFeedback(List<Harvestable> entities, bool marked, int colorIndex = 0)
    {
      foreach (Harvestable entity in entities)
        this.SetGraphicFeedback(entity, marked, colorIndex);
    }

    public void UpdateHoveredHarvestableGraphicFeedback()
    {
      // Harvested entities are not outlined again while they fade out.
      if (!(this.hoveredHarvestable != null) || this.hoveredHarvestable.harvested)
        return;
      this.SetGraphicFeedback(this.hoveredHarvestable, true, this.harvestTabContent.CanHarvest(false) ? 1 : 2);
    }

    /// <summary>
    /// Re-evaluates the hovered cell each frame, catching entities that appear or disappear under a
    /// still cursor.
    /// </summary>
    private void LateUpdate()
    {
      if (!(this.hoveredCell != null))
        return;
      this.hoveredHarvestable = this.FindHarvestableEntity(this.hoveredCell);
      this.harvestTabContent.SetSelectedHarvestable(this.hoveredHarvestable);
      this.UpdateHoveredHarvestableGraphicFeedback();
    }

    /// <summary>
    /// Clears feedback by replaying a mouse exit on the hovered cell, which also forgets that cell.
    /// </summary>
    public void RemoveGraphicFeedback()
    {
      if (!(this.hoveredCell != null))
        return;
      this.MouseExitCell(this.hoveredCell);
    }

    public delegate void OnHarvest(Harvestable harvestable);
  }
}
