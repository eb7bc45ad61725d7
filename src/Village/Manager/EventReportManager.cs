/*
 * Turns game events into alert pop-ups. Each public method fills a report object for its event,
 * spawns the matching alert prefab under alertContainer, assigns the report and then calls
 * InitContent. The report must be assigned before InitContent. The lists handed in are stored in
 * the reports by reference, so later changes to them show in the report.
 */
using Jalmeria.Recipe;
using Jalmeria.UI.Alert;
using System.Collections.Generic;
using Jalmeria.Building;
using Jalmeria.EventReport;
using Jalmeria.Storm;
using UnityEngine;

namespace Jalmeria.Village.Manager
{
  public class EventReportManager : MonoBehaviour
  {
    public GameObject alertContainer;
    public SkillUpAlert skillUpAlertPrefab;
    public NewCraftRecipesAlert newCraftRecipesAlertPrefab;
    public NewBuildingsAlert newBuildingsAlertPrefab;
    public StormAlert stormAlertPrefab;
    public DestroyedBuildingsAlert destroyedBuildingsAlertPrefab;
    public DeadVillagersAlert deadVillagersAlertPrefab;
    public NewcomersAlert newcomersAlertPrefab;

    public void SkillUp(Villager villager, KnownSkill knownSkill)
    {
      SkillUpReport report = new SkillUpReport();
      report.villager = villager;
      report.skill = knownSkill.skill;
      // The progress is cast to int as the level reached; a fractional value such as 2.7 becomes
      // 2.
      report.reachedLevel = (int) knownSkill.progress;
      SkillUpAlert alert = this.CreateAlert<SkillUpAlert>(this.skillUpAlertPrefab);
      alert.report = report;
      alert.InitContent();
    }

    public void NewCraftRecipes(List<CraftRecipe> recipes)
    {
      NewCraftRecipesReport report = new NewCraftRecipesReport();
      report.newRecipes = recipes;
      NewCraftRecipesAlert alert = this.CreateAlert<NewCraftRecipesAlert>(this.newCraftRecipesAlertPrefab);
      alert.report = report;
      alert.InitContent();
    }

    public void NewBuildings(List<Building.Building> buildings)
    {
      NewBuildingsReport report = new NewBuildingsReport();
      report.newBuildings = buildings;
      NewBuildingsAlert alert = this.CreateAlert<NewBuildingsAlert>(this.newBuildingsAlertPrefab);
      alert.report = report;
      alert.InitContent();
    }
    
    public void Storm(AbstractStorm storm, int damagedBuildingCount)
    {
      StormReport report = new StormReport();
      report.damagedBuildingCount = damagedBuildingCount;
      report.stormTypeLangKey = storm.GetStormTypeLangKey();
      report.strength = storm.GetStrength();
      StormAlert alert = this.CreateAlert<StormAlert>(this.stormAlertPrefab);
      alert.report = report;
      alert.InitContent();
    }

    public void DestroyedBuildings(List<Sprite> destroyedBuildingIcons)
    {
      DestroyedBuildingsReport report = new DestroyedBuildingsReport();
      report.destroyedBuildingIcons = destroyedBuildingIcons;
      DestroyedBuildingsAlert alert = this.CreateAlert<DestroyedBuildingsAlert>(this.destroyedBuildingsAlertPrefab);
      alert.report = report;
      alert.InitContent();
    }

    public void DeadVillagers(List<Villager> villagers)
    {
      DeadVillagersReport report = new DeadVillagersReport();
      report.villagers = villagers;
      DeadVillagersAlert alert = this.CreateAlert<DeadVillagersAlert>(this.deadVillagersAlertPrefab);
      alert.report = report;
      alert.InitContent();
    }

    public void Newcomers(List<Villager> villagers)
    {
      NewcomersReport report = new NewcomersReport();
      report.villagers = villagers;
      NewcomersAlert alert = this.CreateAlert<NewcomersAlert>(this.newcomersAlertPrefab);
      alert.report = report;
      alert.InitContent();
    }

    /// <summary>
    /// Instantiates under the container with worldPositionStays false, so the alert takes its local
    /// position from the container's space.
    /// </summary>
    private T CreateAlert<T>(T alertPrefab) where T : AbstractAlert
    {
      return Object.Instantiate<T>(alertPrefab, this.alertContainer.transform, false);
    }
  }
}
