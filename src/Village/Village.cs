/*
 * Singleton scene component that owns the village's runtime state: the living villagers, the
 * cached dwelling, warehouse and workshop lists, and the turn cycle. Start builds this state
 * either from loaded save data or from villagers placed under the alive list. A turn runs in three
 * steps. EndTurn records UI state and starts the night animation. PerformNextTurn feeds, rests,
 * kills and resets villagers. FinishNewTurnProcess restores the UI, checks for game over and posts
 * reports. Newcomers from AddVillager are queued and merged in Update, and building events keep
 * the caches current and trigger unlock checks.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using Jalmeria.Building;
using Jalmeria.Craft;
using Jalmeria.Item;
using Jalmeria.Recipe;
using Jalmeria.UI;
using Jalmeria.UI.Dialog;
using Jalmeria.UI.MovingParchment;
using Jalmeria.UI.Tab;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village.Manager;
using Jalmeria.Map;
using Jalmeria.Map.Plant;
using Jalmeria.Map.Renderer;
using Jalmeria.Save;
using Jalmeria.Storm;
using UnityEngine;

namespace Jalmeria.Village
{
    public class Village : MonoBehaviour
    {
        /// <summary>
        /// Names the check pass in which a death happens: starvation comes after feeding and
        /// hypothermia after resting.
        /// </summary>
        public enum DeathCause
        {
            Starvation, Hypothermia
        }

        public delegate void OnVillagerListChanged();

        public delegate void VillageItemsChanged();

        /// <summary>
        /// Assigned in Awake, so other components can read Instance safely from their own Start
        /// onward.
        /// </summary>
        private static Village instance;
        /// <summary>
        /// Living villagers. The list is created in Start, shrinks through HandleVillagerDeath and
        /// grows through ProcessNewVillagers.
        /// </summary>
        private List<Villager> villagers;
        /// <summary>
        /// Filled in Start from the level map with destroyed entities left out, then kept current
        /// by BuildingConstructionFinished and BuildingDestroyed.
        /// </summary>
        private List<Dwelling> dwellings;
        private List<Warehouse> warehouses;
        private List<Workshop> workshops;

        public GameOver gameOverPanel;

        public TabSelector tabSelector;

        public MapInteractionManager mapInteractionManager;
        public WindManager windManager;
        public StockManager stockManager;
        public UnlocksManager unlocksManager;
        public EventReportManager eventReportManager;
        public Jalmeria.Map.CrittersManager crittersManager;

        public LevelMap levelMap;

        public OnVillagerListChanged villagerListChanged;
        public VillageItemsChanged villageItemsChanged;
        public Jalmeria.Map.MapEntity skeletonEntity;
        public VillagerSelector villagerSelector;
        public BottomMovingParchment bottomMovingParchment;
        public TopMovingParchment topMovingParchment;

        public GameObject aliveVillagerList;
        public GameObject deadVillagerList;

        public EndTurnButton endTurnButton;

        /// <summary>
        /// Villagers waiting to join; AddVillager fills this list, and ProcessNewVillagers drains
        /// it in Start or on the next Update.
        /// </summary>
        private List<Villager> newVillagersToProcess = new List<Villager>();

        /// <summary>
        /// Food units each villager should eat per turn. The amount actually eaten, from 0 up to
        /// this value, indexes the GameConstants feed tables.
        /// </summary>
        public int foodRationing = 2;

        /// <summary>
        /// Set in EndTurn and read in FinishNewTurnProcess, so the top parchment reopens only if it
        /// was open before the night.
        /// </summary>
        private bool reopenTMPOnNewTurn;
        /// <summary>
        /// Night results are gathered between EndTurn and FinishNewTurnProcess; the two icon lists
        /// go to the turn animation to be filled and are reported afterward.
        /// </summary>
        private Storm.AbstractStorm lastNightStorm;
        private List<Sprite> damagedBuildingIcons;
        private List<Sprite> destroyedBuildingIcons;
        private List<Villager> lastNightDeaths;
        /// <summary>
        /// Tab to restore after the night; it is null when the selection tab was open, so that tab
        /// is not reselected.
        /// </summary>
        private TabItem selectedTabItemToReopen;

        public static Village Instance { get { return instance; } }

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            // A game is loaded when GlobalControl holds save info. LoadSaveData runs first so that
            // the building and villager scans below see the restored scene.
            bool loadGame = true;

            if (GlobalControl.Instance.saveInfo == null)
            {
                loadGame = false;
            }
            else
            {
                SaveController.LoadSaveData(this);
            }

            // Only buildings that are not destroyed enter the caches.
            dwellings = Utility.FilterNonDestroyedMapEntities<Dwelling>(levelMap.ListMapEntitiesWithComponent<Dwelling>(true));
            warehouses = Utility.FilterNonDestroyedMapEntities<Warehouse>(levelMap.ListMapEntitiesWithComponent<Warehouse>(true));
            workshops = Utility.FilterNonDestroyedMapEntities<Workshop>(levelMap.ListMapEntitiesWithComponent<Workshop>(true));

            stockManager.Init();

            Villager[] allPrevVillagers = aliveVillagerList.GetComponentsInChildren<Villager>();
            villagers = new List<Villager>(); //init to clear. Won't be empty if game loaded.
            foreach (Villager villager in allPrevVillagers)
            {
                // Loaded villagers join the live list directly. New ones go through AddVillager
                // into the queue, and ProcessNewVillagers below merges them, sets their action
                // time and reports them as newcomers.
                if (loadGame)
                {
                    villagers.Add(villager);
                }
                else
                {
                    AddVillager(villager);
                }
            }

            if (!loadGame)
            {
                ProcessNewVillagers();
            }
            // Listeners are notified once, after the list is complete.
            if(villagerListChanged != null)
            {
                villagerListChanged();
            }

            unlocksManager.UpdateLists(null, null);

            crittersManager.InitPotentialPositions();

            mapInteractionManager.SelectDefaultTool();

            // Start events fire only for a new game, and the debug variant fires when Level is in
            // debug mode.
            if(!loadGame)
            {
                if (Level.Instance.debug)
                {
                    Level.Instance.debugStartEvent.Invoke();
                }
                else
                {
                    Level.Instance.levelStartEvent.Invoke();
                }
            }

            villagerSelector.Init();
        }

        #region Turn Order
        /// <summary>
        /// First step of a turn: switches the audio to night, stores the tab and parchment to
        /// restore, creates the night report lists and hands them with the current storm to
        /// TurnComponent's animation. FinishNewTurnProcess reads the lists made here, so EndTurn
        /// has to come first in each turn.
        /// </summary>
        public void EndTurn()
        {
            Audio.AudioManager.Instance.SetDay(false);
            selectedTabItemToReopen = tabSelector.SelectedTabItem == tabSelector.selectionTabItem ? null : tabSelector.SelectedTabItem;
            if (bottomMovingParchment.IsOpen())
            {
                tabSelector.SelectedTabItem = null;
            }
            reopenTMPOnNewTurn = topMovingParchment.IsOpen();
            if (reopenTMPOnNewTurn)
            {
                topMovingParchment.SetOpen(false);
            }

            damagedBuildingIcons = new List<Sprite>();
            destroyedBuildingIcons = new List<Sprite>();

            // The storm may be null; FinishNewTurnProcess reports it only when it is set.
            lastNightStorm = Level.Instance.GetStorm();

            TurnComponent.Instance.StartAnimation(
                lastNightStorm,
                damagedBuildingIcons,
                destroyedBuildingIcons
            );
        }
        
        /// <summary>
        /// Applies the night's effects in a fixed order: feeding, starvation deaths, rest,
        /// hypothermia deaths, new action time for survivors from their updated feed, rest and
        /// health, then plant processing. Deaths are checked after each health change, so a
        /// villager who starves is not rested. If any step throws, an error dialog shows the
        /// exception and the remaining steps are skipped, but Level's new-turn event still fires.
        /// </summary>
        public void PerformNextTurn()
        {
            try
            {
                MainCamera.Instance.StartDay();

                Level.Instance.turn++;

                //process new turn events
                lastNightDeaths = new List<Villager>();
                ConsumeFood();
                // In god mode health still changes, but no villager is removed.
                if (!Level.Instance.godMode)
                {
                    CheckForDeaths(DeathCause.Starvation);
                }

                //2nd process new turn events
                Rest();
                if (!Level.Instance.godMode)
                {
                    CheckForDeaths(DeathCause.Hypothermia);
                }

                // Only survivors get new action time, because the dead were removed from the list
                // above.
                foreach (Villager villager in villagers)
                {
                    ResetVillagerActionTime(villager);
                }

                PlantUtil.ProcessNewTurn(levelMap);
            }
            catch(Exception e)
            {
                DialogManager.Instance.errorDialog.Open("Error performing next turn events", e.ToString());
            }

            Level.Instance.PerformNewTurnEvent();
        }

        /// <summary>
        /// Final step of a turn: re-enables UI interaction and restores the tab and top parchment
        /// saved by EndTurn. It then ends the game if nobody survived, or moves the selection off a
        /// dead villager, and posts the storm, destruction and death reports.
        /// </summary>
        public void FinishNewTurnProcess()
        {
            InteractionManager.Instance.SetUIInteractionPermitted(true);

            if (selectedTabItemToReopen != null)
            {
                tabSelector.SelectedTabItem = selectedTabItemToReopen;
            }

            if (reopenTMPOnNewTurn)
            {
                topMovingParchment.SetOpen(true);
                VillagerSelector.Instance.UpdateOpenParchment();
            }

            if (villagers.Count == 0)
            {
                GameLost();
            }
            else if (VillagerSelector.Instance.SelectedVillager.healthPercentage <= 0)
            {
                // Health at or below 0 means the selected villager has just died; villagers[0]
                // exists because the count was checked above.
                VillagerSelector.Instance.SetSelectedVillager(villagers[0]);
            }
            else
            {
                VillagerSelector.Instance.UpdateSelectedVillagerComponent();
            }

            if (lastNightStorm != null)
            {
                // The turn animation filled damagedBuildingIcons; only its count is reported.
                eventReportManager.Storm(lastNightStorm, damagedBuildingIcons.Count);
            }
            if (destroyedBuildingIcons.Count > 0)
            {
                eventReportManager.DestroyedBuildings(destroyedBuildingIcons);
            }
            if (lastNightDeaths.Count > 0)
            {
                eventReportManager.DeadVillagers(lastNightDeaths);
            }

            endTurnButton.MouseOverEnabled = true;

            Audio.AudioManager.Instance.SetDay(true);
        }

        /// <summary>
        /// Dead villagers are collected first and removed afterward, because HandleVillagerDeath
        /// removes them from villagers and changing a List during foreach throws.
        /// </summary>
        private void CheckForDeaths(DeathCause cause)
        {
            List<Villager> deadVillagers = new List<Villager>();

            foreach (Villager villager in villagers)
            {
                if (villager.healthPercentage <= 0)
                {
                    deadVillagers.Add(villager);
                }
            }

            foreach (Villager deadVillager in deadVillagers)
            {
                HandleVillagerDeath(deadVillager, cause);
            }
        }

        /// <summary>
        /// Removes the villager from the live list and clears every dwelling slot holding it. It
        /// then moves the villager under the dead list, keeping its local transform values, and
        /// records it for the morning report.
        /// </summary>
        private void HandleVillagerDeath(Villager villager, DeathCause cause)
        {
            villagers.Remove(villager);

            // remove from dwelling
            Dwelling dwelling = GetDwelling(villager);
            if (dwelling != null)
            {
                for (int i = 0; i < dwelling.villagers.Length; i++)
                {
                    if (dwelling.villagers[i] == villager)
                    {
                        // A null slot is what FreeDwellingSlotCount counts as free.
                        dwelling.villagers[i] = null;
                    }
                }
            }

            // add to dead villagers list
            villager.transform.SetParent(deadVillagerList.transform, false);

            lastNightDeaths.Add(villager);
        }

        /// <summary>
        /// Shares the available food evenly, at most foodRationing per villager; when full rations
        /// cannot be met, the remainder goes one unit each to the first villagers. For example,
        /// with ration 2 and 3 villagers, 7 food gives a base of 2 and no extra, so 6 units are
        /// eaten. With 5 food the base is 1 and the extra is 5 % 3 = 2, so villagers 0 and 1 eat 2
        /// and villager 2 eats 1.
        /// </summary>
        private void ConsumeFood()
        {
            List<AvailableItemInfo> itemInfos;
            int currentAvailableFoodQuantity = GetAvailableFoodQuantity(out itemInfos);

            int yieldedFoodRationPerVillager = Mathf.Min(foodRationing, currentAvailableFoodQuantity / Villagers.Count);
            int yieldedRationPerVillagerExtra = yieldedFoodRationPerVillager < foodRationing ? currentAvailableFoodQuantity % Villagers.Count : 0;
            int totalUsedFood = yieldedFoodRationPerVillager * Villagers.Count + yieldedRationPerVillagerExtra;

            // Removes exactly the eaten amount from the food stacks counted above, then notifies
            // item listeners.
            RecipeUtility.ConsumeItems(itemInfos, totalUsedFood);
            if(villageItemsChanged != null)
            {
                villageItemsChanged();
            }

            for (int i = 0; i < Villagers.Count; i++)
            {
                var quantity = yieldedFoodRationPerVillager + (i < yieldedRationPerVillagerExtra ? 1 : 0);
                // quantity runs from 0 to foodRationing, so both GameConstants tables need at
                // least foodRationing + 1 entries.
                Villagers[i].feedPercentage = GameConstants.Instance.feedTimeProductionPercentages[quantity];
                Villagers[i].healthPercentage = ValidateHealth(Villagers[i].healthPercentage + 
                    GameConstants.Instance.feedHealthModificators[quantity]);
            }
        }
        /// <summary>
        /// Clamps health to the range 0 to 1.
        /// </summary>
        private float ValidateHealth(float health) { return Mathf.Min(1, Mathf.Max(0, health)); }
        /// <summary>
        /// Rest quality is the dwelling's comfort, or 0 for the homeless. It sets restPercentage
        /// and adds the matching health change from the GameConstants table, with health clamped to
        /// the range 0 to 1.
        /// </summary>
        private void Rest()
        {
            foreach (Villager villager in villagers)
            {
                int restQuality = GetRestQuality(villager);
                villager.restPercentage = GetRestPercentage(restQuality);
                villager.healthPercentage = ValidateHealth(villager.healthPercentage +
                    GameConstants.Instance.restHealthModificators[restQuality]);
            }
        }

        /// <summary>
        /// Homeless villagers get quality 0, and comfort values are used directly as indexes into
        /// the rest tables.
        /// </summary>
        private int GetRestQuality(Villager villager)
        {
            Dwelling dwelling = GetDwelling(villager);

            return dwelling == null ? 0 : dwelling.comfort;
        }

        /// <summary>
        /// Rest efficiency the villager would get from their current dwelling.
        /// </summary>
        public float GetRestPercentage(Villager villager)
        {
            return GetRestPercentage(GetRestQuality(villager));
        }

        private float GetRestPercentage(int restQuality)
        {
            return GameConstants.Instance.restTimeProductionPercentages[restQuality];
        }

        /// <summary>
        /// Action time is the maximum per turn scaled by the average of feed and rest, times
        /// (health + 1) / 2, so zero health still gives half. For example, feed 1, rest 0.5 and
        /// health 0.6 give 0.75 * 0.8 = 0.6 of the maximum. The result is written to both
        /// actionTime and turnProducedTime.
        /// </summary>
        private void ResetVillagerActionTime(Villager villager)
        {
            float percentage = (villager.feedPercentage + villager.restPercentage) / 2f * 
                (villager.healthPercentage + 1) / 2f;
            villager.actionTime = villager.turnProducedTime = (int)Mathf.Round(GameConstants.Instance.villagerMaxActionTimePerTurn * percentage);
        }
        #endregion

        public List<Villager> Villagers { get { return villagers; } }

        /// <summary>
        /// The quick save and quick load keys work only while UI interaction is permitted and no
        /// interaction blocker is active.
        /// </summary>
        private void Update()
        {
            if (InteractionManager.Instance.UIInteractionPermitted &&
                InteractionManager.Instance.EnabledInteractionBlockerCount == 0)
            {
                if (RebindableInput.GetKeyDown("QuickSave"))
                {
                    SaveController.CreateNewSave(SaveController.SaveType.QuickSave, "Quick Save");
                }
                else if (RebindableInput.GetKeyDown("QuickLoad"))
                {
                    SaveController.QuickLoad();
                }
            }

            // Villagers queued by AddVillager are handled here on the next frame, then the open
            // tab, if any, and unlocks are refreshed.
            if (newVillagersToProcess.Count > 0)
            {
                ProcessNewVillagers();
                if (tabSelector.SelectedTabItem != null)
                    tabSelector.SelectedTabItem.content.UpdateContent();
                CheckForNewUnlocks();
            }
        }

        /// <summary>
        /// Each queued villager is moved under the alive list, added to the live list and given
        /// fresh action time; the queue is then cleared and the batch reported as newcomers. The
        /// local list shadows the field, so the live list is reached through this.villagers.
        /// </summary>
        private void ProcessNewVillagers()
        {
            List<Villager> villagers = new List<Villager>();

            foreach (Villager villager in newVillagersToProcess)
            {
                villager.transform.SetParent(aliveVillagerList.transform, false);

                this.villagers.Add(villager);
                villagers.Add(villager);

                ResetVillagerActionTime(villager);
            }
            newVillagersToProcess.Clear();

            eventReportManager.Newcomers(villagers);
        }

        /// <summary>
        /// Replaces the alive list's children and notifies listeners without touching the villagers
        /// field; Start collects the live list from these children.
        /// </summary>
        public void SetVillagers(Villager[] newVillagers)
        {
            Utility.RemoveAllChildren(aliveVillagerList);

            foreach (Villager villager in newVillagers)
            {
                // Uses the default SetParent, which keeps world position, unlike
                // ProcessNewVillagers.
                villager.transform.SetParent(aliveVillagerList.transform);
            }

            if (villagerListChanged != null)
            {
                villagerListChanged();
            }
        }

        public void SetDeadVillagers(Villager[] deadVillagers)
        {
            Utility.RemoveAllChildren(deadVillagerList);

            foreach (Villager villager in deadVillagers)
            {
                villager.transform.SetParent(deadVillagerList.transform);
            }
        }

        /// <summary>
        /// Collects ItemInstance components under the map's entity parent and drops those marked
        /// currentlyInUse; inactive objects are skipped, since GetComponentsInChildren leaves them
        /// out by default.
        /// </summary>
        public List<Item.ItemInstance> GetItemInstances()
        {
            ItemInstance[] allItemInstances = levelMap.GetEntitiesParent().GetComponentsInChildren<ItemInstance>();
            List<ItemInstance> nonUsedItemInstances = new List<ItemInstance>();

            foreach (ItemInstance item in allItemInstances)
            {
                if (!item.currentlyInUse)
                {
                    nonUsedItemInstances.Add(item);
                }
            }

            return nonUsedItemInstances;
        }

        public int GetAvailableFoodQuantity()
        {
            List<AvailableItemInfo> itemInfos;
            return GetAvailableFoodQuantity(out itemInfos);
        }

        /// <summary>
        /// Keeps the free items that are Food and sums their quantities; itemInfos lets ConsumeFood
        /// draw from the same stacks it counted.
        /// </summary>
        public int GetAvailableFoodQuantity(out List<AvailableItemInfo> itemInfos)
        {
            itemInfos = RecipeUtility.FilterItems<Food>(GetItemInstances());
            return RecipeUtility.SumUpQuantities(itemInfos);
        }

        /// <summary>
        /// Sum of the villagers' remaining action time; CanEndTurn warns while it is positive.
        /// </summary>
        public int GetTotalAvailableActionTime()
        {
            int totalActionTime = 0;

            foreach (Villager villager in Villagers)
            {
                totalActionTime += villager.actionTime;
            }

            return totalActionTime;
        }

        /// <summary>
        /// The placement cell comes from stockManager.GetStorageCell, and the item fades in over
        /// the renderer's default duration.
        /// </summary>
        public void AddItemOnMapWithFadeIn(Jalmeria.Map.ItemOnMap itemOnMap, Vector2I defaultCellPosition)
        {
            MapUtility.AddMapEntityWithFadeIn(itemOnMap.GetComponent<Jalmeria.Map.MapEntity>(), levelMap,
                stockManager.GetStorageCell(itemOnMap, true).Position, true, MapEntityRenderer.DEFAULT_FADE_DURATION);
        }

        /// <summary>
        /// Linear search through every dwelling slot. It returns null when the villager has no
        /// dwelling, which counts as homeless for rest and the end-turn check. A null argument
        /// matches the first dwelling with an empty slot.
        /// </summary>
        public Dwelling GetDwelling(Villager villager)
        {
            foreach (Dwelling dwelling in dwellings)
            {
                foreach (Villager dwellingVillager in dwelling.villagers)
                {
                    if (dwellingVillager == villager)
                    {
                        return dwelling;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Adds the finished building to each cache whose component it carries, so one building can
        /// land in several caches, then checks for unlocks.
        /// </summary>
        public void BuildingConstructionFinished(Building.Building building)
        {
            Dwelling dwelling = building.GetComponent<Dwelling>();
            if (dwelling != null)
            {
                dwellings.Add(dwelling);
            }

            Warehouse warehouse = building.GetComponent<Warehouse>();
            if (warehouse != null)
            {
                warehouses.Add(warehouse);
            }

            Workshop workshop = building.GetComponent<Workshop>();
            if (workshop != null)
            {
                workshops.Add(workshop);
            }

            CheckForNewUnlocks();
        }

        /// <summary>
        /// Mirrors BuildingConstructionFinished by removing the building from the caches; no unlock
        /// check follows.
        /// </summary>
        public void BuildingDestroyed(Building.Building building)
        {
            Dwelling dwelling = building.GetComponent<Dwelling>();
            if (dwelling != null)
            {
                dwellings.Remove(dwelling);
            }

            Warehouse warehouse = building.GetComponent<Warehouse>();
            if (warehouse != null)
            {
                warehouses.Remove(warehouse);
            }

            Workshop workshop = building.GetComponent<Workshop>();
            if (workshops != null)
            {
                workshops.Remove(workshop);
            }
        }

        public List<Dwelling> Dwellings { get { return dwellings; } }

        public List<Warehouse> Warehouses { get { return warehouses; } }

        /// <summary>
        /// Only queues the villager; it joins the live list when ProcessNewVillagers runs, either
        /// in Start or on the next Update.
        /// </summary>
        public void AddVillager(Villager villager)
        {
            newVillagersToProcess.Add(villager);
        }

        /// <summary>
        /// Shows the game-over panel through its FadingUI fade-in.
        /// </summary>
        private void GameLost()
        {
            gameOverPanel.GetComponent<FadingUI>().FadeIn();
        }

        /// <summary>
        /// Deducts the time unless god mode is on. If a skill is required, it advances the
        /// villager's progress in it, first adding a zero-progress entry when the skill is unknown.
        /// The gain is time / 20 divided by the current progress rounded up (at least 1), capped at
        /// maxLevel. For example, progress 2.5 with time 60 gives 60 / 20 / 3 = 1, so progress
        /// becomes 3.5, the level rises from 2 to 3 and a skill-up is reported.
        /// </summary>
        public void SpendTime(Villager villager, int time, SkillRequirement skillReq)
        {
            if (!Level.Instance.godMode)
            {
                villager.actionTime -= time;
            }

            if (skillReq != null && skillReq.skill != null)
            {
                KnownSkill knownSkill = Utility.GetKnownSkill(villager, skillReq.skill);
                if (knownSkill == null)
                {
                    knownSkill = new KnownSkill();
                    knownSkill.skill = skillReq.skill;
                    knownSkill.progress = 0;
                    // Grows the array by one, and the new entry fills the last slot.
                    villager.knownSkills = Utility.ChangeArraySize(villager.knownSkills, villager.knownSkills.Length + 1, null);
                    villager.knownSkills[villager.knownSkills.Length - 1] = knownSkill;
                }

                // The level is the whole-number part of progress.
                int oldLevel = (int)knownSkill.progress;
                knownSkill.progress = Mathf.Min(GameConstants.Instance.maxLevel,
                    knownSkill.progress + time / 20f / Mathf.Max(1, Mathf.CeilToInt(knownSkill.progress)));
                int newLevel = (int)knownSkill.progress;

                if (newLevel > oldLevel)
                {
                    VillagerSkillUp(villager, knownSkill);
                }
            }
        }

        /// <summary>
        /// Reports the level gain, then reruns the unlock check.
        /// </summary>
        private void VillagerSkillUp(Villager villager, KnownSkill knownSkill)
        {
            eventReportManager.SkillUp(villager, knownSkill);
            CheckForNewUnlocks();
        }

        /// <summary>
        /// Compares the Building prefab of each built workshop with the Building on the given
        /// prefab, so any built instance of that workshop counts.
        /// </summary>
        public bool HasWorkshop(Workshop requiredWorkshopPrefab)
        {
            Building.Building prefab = requiredWorkshopPrefab.GetComponent<Building.Building>();
            foreach(Workshop workshop in workshops)
            {
                if (workshop.GetComponent<Building.Building>().prefab == prefab)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fresh lists go to UnlocksManager, which fills them with newly unlocked recipes and
        /// buildings; only non-empty results are reported.
        /// </summary>
        public void CheckForNewUnlocks()
        {
            List<CraftRecipe> unlockedCraftRecipes = new List<CraftRecipe>();
            List<Building.Building> unlockedBuildings = new List<Building.Building>();
            unlocksManager.UpdateLists(unlockedCraftRecipes, unlockedBuildings);
            if (unlockedCraftRecipes.Count > 0)
            {
                eventReportManager.NewCraftRecipes(unlockedCraftRecipes);
            }
            if (unlockedBuildings.Count > 0)
            {
                eventReportManager.NewBuildings(unlockedBuildings);
            }
        }

        /// <summary>
        /// Returns false and opens a confirm dialog in two cases, checked in order: homeless
        /// villagers while a dwelling slot is free, then unused action time. Only the first
        /// matching warning is shown. Confirming calls endTurnButton.EndTurn, and no cancel
        /// callback is passed.
        /// </summary>
        public bool CanEndTurn()
        {
            if (HomelessVillagers.Count > 0 && FreeDwellingSlotCount > 0)
            {
                DialogManager.Instance.confirmDialog.Open("HomelessAndFreeDwellingMessage", endTurnButton.EndTurn, null);
                return false;
            }
            if (GetTotalAvailableActionTime() > 0)
            {
                DialogManager.Instance.confirmDialog.Open("UsableTimeWarningMessage", endTurnButton.EndTurn, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a new list on every access.
        /// </summary>
        public List<Villager> HomelessVillagers
        {
            get
            {
                List<Villager> result = new List<Villager>();

                foreach (Villager villager in Villagers)
                {
                    if (GetDwelling(villager) == null) 
                    {
                        result.Add(villager);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Counts the null slots across all cached dwellings.
        /// </summary>
        public int FreeDwellingSlotCount
        {
            get
            {
                int result = 0;

                foreach (Dwelling dwelling in dwellings)
                {
                    foreach (Villager villager in dwelling.villagers)
                    {
                        if (villager == null)
                        {
                            result++;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Read from the dead list's children, so it holds villagers placed by SetDeadVillagers as
        /// well as those moved there by HandleVillagerDeath.
        /// </summary>
        public Villager[] DeadVillagers
        {
            get
            {
                return deadVillagerList.GetComponentsInChildren<Villager>();
            }
        }

        public int GetTotalTurnProducedTime()
        {
            int turnProducedTime = 0;
            foreach (Villager villager in villagers)
            {
                turnProducedTime += villager.turnProducedTime;
            }
            return turnProducedTime;
        }

        public int GetTotalRemainingActionTime()
        {
            int actionTime = 0;
            foreach (Villager villager in villagers)
            {
                actionTime += villager.actionTime;
            }
            return actionTime;
        }

        /// <summary>
        /// Share of the day's produced time still unspent. It is 1 right after the turn reset and
        /// falls toward 0; for example, 120 remaining of 480 gives 0.25. With no produced time the
        /// float division 0 / 0 gives NaN.
        /// </summary>
        public float GetDayTimeProgress()
        {
            return (float)GetTotalRemainingActionTime() / GetTotalTurnProducedTime();
        }
    }    
}
