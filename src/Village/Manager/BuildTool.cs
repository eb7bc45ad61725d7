/*
 * Lets the player place new building sites and pick unfinished buildings on the village map. In
 * place-new-site mode, entering a cell spawns a ghost copy of the selected building. The ghost is
 * rotated by the stored rotation and centred on the cell, then checked against constraints and
 * collisions, and it gets one valid or invalid marker on each footprint cell. Leaving the cell or
 * rotating removes the ghost and its markers. StartSite turns the ghost into a real site through a
 * DOTween sequence: hold the footprint cells, fade out, re-add as a non-ghost with zero build
 * time, fade in, release the cells. Outside that mode, hovering highlights unfinished buildings
 * and a left click selects one in the build tab.
 */
using DG.Tweening;
using Jalmeria.Building;
using Jalmeria.Item;
using Jalmeria.Map;
using Jalmeria.Map.Renderer;
using Jalmeria.Recipe;
using Jalmeria.UI.Tab.Content;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalmeria.Village.Manager
{
  public class BuildTool : AbstractMapInteractionTool
  {
    public BuildTabContent buildTabContent;
    /// <summary>
    /// Chooses between previewing a ghost of the selected building (true) and picking unfinished
    /// buildings already on the map (false); every mouse handler branches on it.
    /// </summary>
    public bool placeNewSiteMode;
    /// <summary>
    /// Marker prefabs placed on each footprint cell of the ghost, chosen per cell from the validity
    /// grid that IsPositionValid fills.
    /// </summary>
    public MapEntity validBuildingCellEntityPrefab;
    public MapEntity invalidBuildingCellEntityPrefab;

    /// <summary>
    /// Preview copy of the selected building, null when nothing is previewed; its Building is also
    /// passed as the one to ignore in cell lookups, so the preview is never taken as the building
    /// under the mouse.
    /// </summary>
    private MapEntity ghostBuildingEntity;
    private List<MapEntity> feedbackEntities;
    /// <summary>
    /// Result of the last placement check; reset to false whenever the ghost is removed, so a click
    /// with no ghost starts nothing.
    /// </summary>
    private bool positionValid;
    /// <summary>
    /// Quarter turns in 0..3, kept across hovers so each new ghost gets the same rotation.
    /// </summary>
    private int rotation;
    private MapCell hoveredCell;
    /// <summary>
    /// The former ghost handed over to the start-site animation.
    /// </summary>
    private MapEntity buildingBeingPlaced;


    /// <summary>
    /// Entities overlapping the ghost that it may replace, written as an out value by the latest
    /// collision check and removed from the map in StartSite; StartSite therefore relies on that
    /// check having run for the current ghost.
    /// </summary>
    private List<MapEntity> entitiesToOverride;

    public BuildTool()
  : base(true, false)
    {
      this.feedbackEntities = new List<MapEntity>();
    }

    public override void MouseDownOnCell(MapCell cell, PointerEventData.InputButton button)
    {
      base.MouseDownOnCell(cell, button);
      if (!InteractionManager.Instance.UIInteractionPermitted)
        return;
      switch (button)
      {
        case PointerEventData.InputButton.Left:
          // Ignores the ghost's own Building so the preview cannot be picked.
          Building.Building building = MapUtility.GetEntityComponentInCell<Building.Building>(cell, this.ghostBuildingEntity == null ? null : this.ghostBuildingEntity.GetComponent<Building.Building>());
          if (this.placeNewSiteMode)
          {
            // No site starts while canDrag is set or the last placement check failed.
            if (this.canDrag || !this.positionValid)
              break;
            this.buildTabContent.TryStartSite();
            break;
          }
          // Only unfinished buildings (spent time below required time) can be selected; empty
          // cells and finished buildings do nothing.
          if (!(building != null) || building.spentBuildTime >= building.requiredBuildTime)
            break;
          this.buildTabContent.SetSelectedBuildingFromMap(building);
          break;
        // Right click cancels: in place mode it drops the ghost and clears the chosen building
        // button, otherwise it clears the map selection.
        case PointerEventData.InputButton.Right:
          if (this.placeNewSiteMode)
          {
            this.RemoveGhostBuilding();
            this.buildTabContent.SetSelectedBuildingButton(null);
            break;
          }
          this.buildTabContent.SetSelectedBuildingFromMap(null);
          break;
      }
    }

    public override void MouseEnterCell(MapCell cell)
    {
      if (!InteractionManager.Instance.UIInteractionPermitted)
        return;
      if (this.placeNewSiteMode)
      {
        // Kept so a rotation can rebuild the ghost on the same cell.
        this.hoveredCell = cell;
        // A fresh ghost is made on every cell entered; MouseExitCell removes the previous one
        // first.
        this.InstantiateEntity(this.buildTabContent.SelectedBuilding.GetComponent<MapEntity>(), cell);
      }
      else
      {
        Building.Building building = MapUtility.GetEntityComponentInCell<Building.Building>(cell, this.ghostBuildingEntity == null ? null : this.ghostBuildingEntity.GetComponent<Building.Building>());
        if (!(building != null) || building.spentBuildTime >= building.requiredBuildTime)
          return;
        Utility.SetBuildingSelected(building, true);
      }
    }

    public override void MouseExitCell(MapCell cell)
    {
      if (!InteractionManager.Instance.UIInteractionPermitted)
        return;
      if (this.placeNewSiteMode)
      {
        this.hoveredCell = null;
        if (!(this.ghostBuildingEntity != null))
          return;
        this.RemoveGhostBuilding();
      }
      else
      {
        Building.Building building = MapUtility.GetEntityComponentInCell<Building.Building>(cell, this.ghostBuildingEntity == null ? null : this.ghostBuildingEntity.GetComponent<Building.Building>());
        // Keeps the highlight on the building currently chosen in the build tab, so only hover
        // highlights are cleared.
        if (!(building != null) || building.spentBuildTime >= building.requiredBuildTime || !(building != this.buildTabContent.SelectedBuilding))
          return;
        Utility.SetBuildingSelected(building, false);
      }
    }

    /// <summary>
    /// Starts from the building's own placement constraints, which also fill a per-cell validity
    /// grid indexed [i][j] from pos. Every footprint cell that collides with another entity or is
    /// held by a running site animation is then marked invalid. As a side effect,
    /// entitiesToOverride receives the entities the ghost may replace.
    /// </summary>
    private bool IsPositionValid(LevelMap levelMap, MapEntity buildingEntity, Vector2I pos, out bool[][] cellsValidity)
    {
      bool valid = BuildingUtility.ManageConstraints(buildingEntity.GetComponent<Building.Building>(), levelMap, pos, out cellsValidity, false);
      bool[][] collisionMap;
      List<MapEntity> collidingEntities = MapUtility.GetCollidingEntities(levelMap, this.ghostBuildingEntity, pos.x, pos.y, out collisionMap, out this.entitiesToOverride, true, null);
      for (int i = 0; i < collisionMap.Length; ++i)
      {
        for (int j = 0; j < collisionMap[i].Length; ++j)
        {
          if (collisionMap[i][j])
            valid = cellsValidity[i][j] = false;
          if (levelMap.GetCell(pos.x + i, pos.y + j).IsHoldForInteraction)
            valid = cellsValidity[i][j] = false;
        }
      }
      return valid;
    }

    /// <summary>
    /// Spawns a ghost of the prefab, rotates it and centres its footprint on the cell. If it fits
    /// inside the map it is added with markers; otherwise the position is marked invalid and the
    /// ghost is removed again.
    /// </summary>
    private void InstantiateEntity(MapEntity entityPrefab, MapCell cell)
    {
      LevelMap levelMap = Village.Instance.levelMap;
      int times = this.rotation;
      this.ghostBuildingEntity = (MapEntity)UnityEngine.Object.Instantiate((UnityEngine.Object)entityPrefab);
      // Links the copy back to its prefab's Building.
      this.ghostBuildingEntity.GetComponent<Building.Building>().prefab = entityPrefab.GetComponent<Building.Building>();
      this.ghostBuildingEntity.name = entityPrefab.name;
      if (this.ghostBuildingEntity is Building.Building)
      {
        for (int index = 0; index < times; ++index)
          MapUtility.RotateBuilding((Building.Building)this.ghostBuildingEntity);
      }
      bool added = false;
      // For even sizes the centring shifts with rotation: width 4 gives an offset of -4/2 = -2 at
      // rotation 0 but -(4-1)/2 = -1 at rotation 1; height gets the same shift at rotation 2.
      int w = this.rotation == 1 ? 1 : 0;
      int h = this.rotation == 2 ? 1 : 0;
      int offsetI = -(this.ghostBuildingEntity.physicsModel.Width - w) / 2;
      int offsetJ = -(this.ghostBuildingEntity.physicsModel.Height - h) / 2;
      Vector2I pos = new Vector2I(cell.I + offsetI, cell.J + offsetJ);
      // The ghost is added only if its whole footprint lies within the levelMap.size by
      // levelMap.size grid.
      if (pos.x >= 0 && pos.y >= 0 && (pos.x + this.ghostBuildingEntity.physicsModel.Width <= levelMap.size && pos.y + this.ghostBuildingEntity.physicsModel.Height <= levelMap.size))
      {
        this.ghostBuildingEntity.ghost = true;
        MapEntityRenderer entityRenderer = this.ghostBuildingEntity.GetComponent<MapEntityRenderer>();
        entityRenderer.OnInit();
        bool[][] cellsValidity;
        // positionValid is what a left click tests before asking the build tab to start a site.
        this.positionValid = this.IsPositionValid(levelMap, this.ghostBuildingEntity, pos, out cellsValidity);
        levelMap.AddEntity(this.ghostBuildingEntity, pos.x, pos.y, true);
        added = true;
        this.ghostBuildingEntity.GetComponent<MapEntityRenderer>().SetSpecialMaterial(GameConstants.Instance.ghostBuildingMaterial, levelMap);
        for (int i = 0; i < cellsValidity.Length; ++i)
        {
          for (int j = 0; j < cellsValidity[i].Length; ++j)
          {
            // One marker per validity-grid cell, placed relative to the ghost's position on the
            // map.
            Vector2I posInMap = new Vector2I(this.ghostBuildingEntity.positionOnMap.x + i, this.ghostBuildingEntity.positionOnMap.y + j);
            MapCell cellInMap = levelMap.GetCell(posInMap);
            MapEntity feedbackEntity = (MapEntity)UnityEngine.Object.Instantiate((UnityEngine.Object)(cellsValidity[i][j] ? this.validBuildingCellEntityPrefab : this.invalidBuildingCellEntityPrefab));
            this.feedbackEntities.Add(feedbackEntity);
            levelMap.AddEntity(feedbackEntity, posInMap.x, posInMap.y, true);
            // Hooks each marker's outline to the camera's OutlineEffect.
            feedbackEntity.GetComponent<MapEntityRenderer>().GetCellElements(levelMap)[0][0].GetComponentInChildren<OutlineEffect.Outline>().outlineEffect = MainCamera.Instance.GetComponent<OutlineEffect.OutlineEffect>();
          }
        }
      }
      else
        this.positionValid = false;
      // Out-of-map placements reach here without being added, and RemoveGhostBuilding discards the
      // ghost.
      if (added)
        return;
      this.RemoveGhostBuilding();
    }

    /// <summary>
    /// Returns at once without a ghost, so repeated calls do nothing; markers are removed before
    /// the ghost, and positionValid is reset.
    /// </summary>
    public void RemoveGhostBuilding()
    {
      if (!(this.ghostBuildingEntity != null))
        return;
      this.RemoveFeedbackEntities();
      Village.Instance.levelMap.RemoveEntity(this.ghostBuildingEntity, true);
      this.ghostBuildingEntity = null;
      this.positionValid = false;
    }

    private void RemoveFeedbackEntities()
    {
      foreach (MapEntity feedbackEntity in this.feedbackEntities)
        Village.Instance.levelMap.RemoveEntity(feedbackEntity, true);
      // Clearing the list means the same markers are never removed twice.
      this.feedbackEntities.Clear();
    }

    public void Unplace()
    {
      this.RemoveGhostBuilding();
    }

    /// <summary>
    /// Acts only while a cell is hovered and a ghost exists; the ghost is rebuilt rather than
    /// turned in place, so centring and validity are recomputed.
    /// </summary>
    private void RotateGhostBuilding(float value)
    {
      if (!(this.hoveredCell != null) || !(this.ghostBuildingEntity != null))
        return;
      // Rotation stays in 0..3; a positive value turns one way (+3 is -1 mod 4), anything else
      // the other way.
      this.rotation = (this.rotation + (value > 0 ? 3 : 1)) % 4;
      this.RemoveGhostBuilding();
      this.InstantiateEntity(this.buildTabContent.SelectedBuilding.GetComponent<MapEntity>(), this.hoveredCell);
    }

    /// <summary>
    /// Clearing ghostBuildingEntity first means later exits and removals no longer touch this
    /// entity. Footprint cells are stored row by row at index Width*j+i; with width 3, cell (1,2)
    /// lands at 3*2+1 = 7.
    /// </summary>
    public void StartSite(List<ConsumeItemInfo> consumeItemInfos)
    {
      if (!(this.ghostBuildingEntity != null))
        return;
      this.buildingBeingPlaced = this.ghostBuildingEntity;
      this.ghostBuildingEntity = null;
      this.RemoveFeedbackEntities();
      Utility.MakeReqItemsFly(this.buildingBeingPlaced, consumeItemInfos);
      LevelMap levelMap = Village.Instance.levelMap;
      MapCell[] cells = new MapCell[this.buildingBeingPlaced.physicsModel.Width * this.buildingBeingPlaced.physicsModel.Height];
      for (int i = 0; i < this.buildingBeingPlaced.physicsModel.Width; ++i)
      {
        for (int j = 0; j < this.buildingBeingPlaced.physicsModel.Height; ++j)
          cells[this.buildingBeingPlaced.physicsModel.Width * j + i] = levelMap.GetCell(i + this.buildingBeingPlaced.positionOnMap.x, j + this.buildingBeingPlaced.positionOnMap.y);
      }
      BuildTool.InteractionHandler inter = new BuildTool.InteractionHandler(cells, this.buildingBeingPlaced, consumeItemInfos);
      // Overridden entities from the latest check are removed, then ManageConstraints runs again
      // with its flag set to true, unlike the false used during the check.
      foreach (MapEntity entityToOverride in this.entitiesToOverride)
        levelMap.RemoveEntity(entityToOverride, true);
      BuildingUtility.ManageConstraints(this.buildingBeingPlaced.GetComponent<Building.Building>(), levelMap, this.buildingBeingPlaced.positionOnMap, true);
      // Timeline: hold cells, fade out 0.5 s, take off the map, wait 0.6 s, re-add as a site, wait
      // 0.1 s, fade in 1 s, release cells. While held, IsPositionValid rejects those cells, so no
      // other site can be placed over them.
      Sequence s = DOTween.Sequence();
      s.AppendCallback(new TweenCallback(inter.HoldInteraction));
      s.Append(this.buildingBeingPlaced.GetComponent<MapEntityRenderer>().FadeTo(0.0f, 0.5f, null));
      s.AppendCallback(new TweenCallback(inter.TakeOffMap));
      s.AppendInterval(0.6f);
      s.AppendCallback(new TweenCallback(inter.AddSiteToMap));
      s.AppendInterval(0.1f);
      s.Append(this.buildingBeingPlaced.GetComponent<MapEntityRenderer>().FadeTo(1f, 1f, null));
      s.AppendCallback(new TweenCallback(inter.ReleaseInteraction));
      // Runs right away, before the sequence plays out.
      this.buildTabContent.OnBuildingPlaced(this.buildingBeingPlaced as Building.Building);
    }

    private void Update()
    {
      if (!RebindableInput.GetKeyDown("RotateBuilding"))
        return;
      // The rotate key turns with a negative value: rotation + 1.
      this.RotateGhostBuilding(-1f);
    }

    /// <summary>
    /// Captures one placement's cells, entity and items, so each sequence callback acts on its own
    /// site even if another site starts meanwhile.
    /// </summary>
    private class InteractionHandler
    {
      private MapCell[] cells;
      private MapEntity buildingEntity;
      private List<ConsumeItemInfo> consumeItemInfos;

      public InteractionHandler(MapCell[] cells, MapEntity buildingEntity, List<ConsumeItemInfo> consumeItemInfos)
      {
        this.cells = cells;
        this.buildingEntity = buildingEntity;
        this.consumeItemInfos = consumeItemInfos;
      }

      public void ReleaseInteraction()
      {
        for (int index = 0; index < this.cells.Length; ++index)
          this.cells[index].IsHoldForInteraction = false;
      }

      public void HoldInteraction()
      {
        for (int index = 0; index < this.cells.Length; ++index)
          this.cells[index].IsHoldForInteraction = true;
      }

      public void TakeOffMap()
      {
        Village.Instance.levelMap.RemoveEntityFromMap(this.buildingEntity);
      }

      public void AddSiteToMap()
      {
        LevelMap levelMap = Village.Instance.levelMap;
        Building.Building building = this.buildingEntity.GetComponent<Building.Building>();
        // The site starts with no build time spent, which makes it count as unfinished and
        // selectable.
        building.spentBuildTime = 0;
        building.UpdateDisplayedElements();
        this.buildingEntity.GetComponent<MapEntityRenderer>().SetSpecialMaterial(GameConstants.Instance.defaultEntityMaterial, levelMap);
        this.buildingEntity.ghost = false;
        levelMap.AddEntityToMap(this.buildingEntity);
      }
    }
  }
}
