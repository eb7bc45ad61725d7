using Jalmeria.Map;
using Jalmeria.Map.Plant;
using Jalmeria.Map.Renderer;
using Jalmeria.Recipe;
using Jalmeria.UI.Tab.Content;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalmeria.Village.Manager
{
  /// <summary>
  /// Map tool that previews the selected recipe's young plant as a ghost on the hovered cell where
  /// it may go, and asks the plant tab to plant it on click.
  /// </summary>
  public class PlantTool : AbstractMapInteractionTool
  {
    public PlantTabContent plantTabContent;

    private MapEntity ghostPlantEntity;
    private MapCell hoveredCell;
    private bool positionValid;

    /// <summary>
    /// Plants go on cells, so entity colliders are off and the ghost never takes the pointer.
    /// </summary>
    public PlantTool()
  : base(true, true)
    {
    }

    public override void MouseEnterCell(MapCell cell)
    {
      if (!InteractionManager.Instance.UIInteractionPermitted)
        return;
      this.hoveredCell = cell;
      this.InstantiateGhostPlant(cell);
    }

    public override void MouseExitCell(MapCell cell)
    {
      if (!InteractionManager.Instance.UIInteractionPermitted)
        return;
      this.hoveredCell = null;
      this.RemoveGhostPlant();
    }

    public override void MouseDownOnCell(MapCell cell, PointerEventData.InputButton button)
    {
      base.MouseDownOnCell(cell, button);
      // A press that may become a drag never plants.
      if (!InteractionManager.Instance.UIInteractionPermitted || this.canDrag)
        return;
      // The ghost is what gets planted, so it must stand on the clicked cell.
      if (cell != this.hoveredCell)
        this.MouseEnterCell(cell);
      this.plantTabContent.TryPlant(cell, true);
    }

    /// <summary>
    /// The young plant is centred on the hovered cell. It shows only where it may go: inside the
    /// map, on dry and fertile enough ground, colliding with nothing.
    /// </summary>
    private void InstantiateGhostPlant(MapCell cell)
    {
      this.RemoveGhostPlant();
      LevelMap levelMap = Village.Instance.levelMap;
      MapEntity plantPrefab = this.plantTabContent.GetSelectedPlantEntityToGrow();
      Vector2I pos = cell.Position - new Vector2I(plantPrefab.physicsModel.Width / 2, plantPrefab.physicsModel.Height / 2);
      this.positionValid = PlantUtil.CanAddEntity(plantPrefab, pos, levelMap, null);
      if (!this.positionValid)
        return;
      this.ghostPlantEntity = Object.Instantiate(plantPrefab);
      this.ghostPlantEntity.name = plantPrefab.name;
      this.ghostPlantEntity.ghost = true;
      this.ghostPlantEntity.GetComponent<MapEntityRenderer>().OnInit();
      levelMap.AddEntity(this.ghostPlantEntity, pos.x, pos.y, true);
      this.ghostPlantEntity.GetComponent<MapEntityRenderer>().SetSpecialMaterial(GameConstants.Instance.ghostBuildingMaterial, levelMap);
    }

    /// <summary>
    /// Safe to call repeatedly: without a ghost it does nothing.
    /// </summary>
    public void RemoveGhostPlant()
    {
      this.positionValid = false;
      if (!(this.ghostPlantEntity != null))
        return;
      Village.Instance.levelMap.RemoveEntity(this.ghostPlantEntity, true);
      this.ghostPlantEntity = null;
    }

    public bool IsPositionValid()
    {
      return this.positionValid;
    }

    /// <summary>
    /// Turns the ghost into a real young plant whose growth starts this turn, and makes the
    /// consumed seed fly to it.
    /// </summary>
    public void PlacePlantOnMap(List<ConsumeItemInfo> consumeItemInfos)
    {
      if (!(this.ghostPlantEntity != null))
        return;
      MapEntity plantEntity = this.ghostPlantEntity;
      // The ghost reference is dropped first, so later exits no longer remove the plant.
      this.ghostPlantEntity = null;
      this.positionValid = false;
      plantEntity.GetComponent<MapEntityRenderer>().SetSpecialMaterial(GameConstants.Instance.defaultEntityMaterial, Village.Instance.levelMap);
      plantEntity.ghost = false;
      foreach (ChangingWithTime changingWithTime in plantEntity.GetComponents<ChangingWithTime>())
        changingWithTime.appearanceTurn = Level.Instance.turn;
      Utility.MakeReqItemsFly(plantEntity, consumeItemInfos);
    }
  }
}
