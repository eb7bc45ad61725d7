/*
 * Adds farming to a building's details tab: the player picks a number of hours, and each hour
 * produces the building's harvest once. Farm checks with CanFarm, locks all interactions, takes
 * the products and starts a timed chain of DoIteration calls alongside the OK button's progress
 * animation. Each iteration spawns the products on the map, flies them to storage and spends one
 * hour of the selected villager's time. When the button animation ends, the village is notified,
 * the tab is refreshed and interactions are unlocked.
 */
namespace Jalmeria.UI.Tab.Content
{
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    using Jalmeria.Map;
    using Jalmeria.Localization;
    using Jalmeria.Building;
    using Jalmeria.Village;
    using Jalmeria.UI.VillagerUI;
    using Jalmeria.UI.MapUI;
    using Jalmeria.UI.Time;
    using Jalmeria.Recipe;
    using Jalmeria.Map.Renderer;

    public class FarmingBuildingDetails : BuildingDetails
    {
        public SelectTimeAmountBar selectTimeAmountBar;
        public ProgressBarAnim okButtonAnim;
        public Text messageText;
        public StorageRequirementIcon storageRequirementIcon;
        public RequiredSkillIcon skillRequirementIcon;
        public ToolRequirementIcon toolRequirementIcon;
        /// <summary>
        /// Seconds between farming iterations; it also scales the length of the button animation.
        /// </summary>
        public float animationIterationDuration;
        private FarmingBuilding farmingBuilding;
        private HarvestProduct[] farmingProducts;

        /// <summary>
        /// iterationIndex counts the iterations done in the current run; iterationCount is the
        /// number of hours chosen when Farm started.
        /// </summary>
        private int iterationIndex;
        private int iterationCount;


        /// <summary>
        /// Subscribed once for the object's lifetime, not toggled with enable and disable like the
        /// other listeners.
        /// </summary>
        private void Awake()
        {
            okButtonAnim.animationEndedListeners += OnOkButtonAnimationEnd;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            LocalizationManager.Instance.onLanguageChanged += UpdateWarningMessage;
            selectTimeAmountBar.timeSliderValueChangeListeners += UpdateWarningMessage;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            LocalizationManager.Instance.onLanguageChanged -= UpdateWarningMessage;
            selectTimeAmountBar.timeSliderValueChangeListeners -= UpdateWarningMessage;
        }

        public override void SetSelectedEntity(object entity)
        {
            base.SetSelectedEntity(entity);
            farmingBuilding = entity as FarmingBuilding;
        }

        public override void UpdateContent()
        {
            base.UpdateContent();
            selectTimeAmountBar.UpdateValidity();
            UpdateWarningMessage();
        }

        /// <summary>
        /// With flicker set, a failed check highlights the offending bars and the message. The
        /// products are read once here, so later changes to the building do not alter a run that is
        /// already under way.
        /// </summary>
        public void Farm(bool flicker = false)
        {
            if (!CanFarm(flicker))
                return;

            InteractionManager.Instance.SetAllInteractionsPermitted(false);

            farmingProducts = farmingBuilding.GetProducts();
            iterationCount = selectTimeAmountBar.CurrentReqTime;

            StartFarmingAnimation();
        }

        private void OnOkButtonAnimationEnd()
        {
            FarmingAnimationEnd();
        }

        /// <summary>
        /// Runs when the OK button animation completes, and only here are the interactions locked
        /// in Farm released.
        /// </summary>
        private void FarmingAnimationEnd()
        {
            if (Village.Instance.villageItemsChanged != null)
                Village.Instance.villageItemsChanged();
            UpdateContent();
            InteractionManager.Instance.SetAllInteractionsPermitted(true);
        }


        /// <summary>
        /// Every check runs even after one fails, so each offending element can flicker, but only
        /// the first failure's text is shown. Example: if the villager is short of time and the
        /// warehouses are full, NotEnoughTimeMessage is shown, and with flicker set both the time
        /// bars and the storage icon flash.
        /// </summary>
        private bool CanFarm(bool flicker = false)
        {
            string errorMessage = null;

            // Check time
            if (selectTimeAmountBar.CurrentReqTime == 0
                    && errorMessage == null)
            {
                errorMessage = LocalizationManager.Instance.GetTranslation("FarmTimeZero");
            }

            if (VillagerSelector.Instance.SelectedVillager.actionTime < selectTimeAmountBar.CurrentReqTime)
            {
                if (errorMessage == null)
                {
                    errorMessage = LocalizationManager.Instance.GetTranslation("NotEnoughTimeMessage");
                }

                if (flicker)
                {
                    // flicker required time bars
                    UIManager.Instance.StartImageFlickering(selectTimeAmountBar.timeToSpendBackgroundImage, 0.25f);
                    UIManager.Instance.StartImageFlickering(VillagerSelector.Instance.selectedVillagerPanel.villagerTimeBar.requiredTimeBarImage, 0.25f);
                }
            }

            // Check slots: every hour chosen spawns the products again, so each needs its own room
            if (!Village.Instance.stockManager.CanStore(farmingBuilding.GetProductTypes(), farmingBuilding.GetProductQuantities(), selectTimeAmountBar.CurrentReqTime))
            {
                if (errorMessage == null)
                {
                    errorMessage = LocalizationManager.Instance.GetTranslation("WarehousesFullMessage");
                }

                if (flicker)
                {
                    // flicker storage requirement
                    UIManager.Instance.StartImageFlickering(storageRequirementIcon.backgroundImage, 0.25f);
                }
            }

            if (errorMessage == null)
            {
                messageText.text = LocalizationManager.Instance.GetTranslation("CanFarmMessage");
                return true;
            }
            messageText.text = errorMessage;
            // The red tween runs four 0.25 s half-cycles, one second in all, which matches the
            // one-second delay before the bright flickers started above are stopped.
            if (flicker)
            {
                messageText.DOColor(Color.red, 0.25f)
                    .SetLoops(4, LoopType.Yoyo);

                Invoke("StopImageFlickering", 1f);
            }
            return false;
        }

        private void StopImageFlickering()
        {
            UIManager.Instance.StopBrightFlicker();
        }

        /// <summary>
        /// Called only because it rewrites messageText; its result is ignored.
        /// </summary>
        private void UpdateWarningMessage()
        {
            CanFarm();
        }


        /// <summary>
        /// Needs iterationCount and farmingProducts, which Farm sets. The first iteration fires
        /// after one interval and the bar runs for interval × count. With 0.5 s and 4 hours, the
        /// iterations land at 0.5, 1, 1.5 and 2 s and the bar ends at 2 s.
        /// </summary>
        public void StartFarmingAnimation()
        {
            iterationIndex = 0;
            Invoke("DoIteration", animationIterationDuration);
            okButtonAnim.StartAnim(animationIterationDuration * iterationCount);
        }


        private void DoIteration()
        {
            for (int i = 0; i < farmingProducts.Length; i++)
            {
                int quantity = farmingProducts[i].quantity;
                if (quantity > 0)
                {
                    ItemOnMap farmedItem = Instantiate(farmingProducts[i].itemEntity);
                    farmedItem.Quantity = quantity;
                    farmedItem.name = farmedItem.name + " x" + farmedItem.quantity;

                    MapEntity buildingEntity = farmingBuilding.GetComponent<MapEntity>();

                    // Items appear at the building's central cell. Integer division gives, for
                    // example, x + 1 for a width of 3.
                    Village.Instance.levelMap.AddEntity(
                        farmedItem.GetComponent<MapEntity>(),
                        buildingEntity.positionOnMap.x + buildingEntity.physicsModel.Width / 2,
                        buildingEntity.positionOnMap.y + buildingEntity.physicsModel.Height / 2,
                        true);

                    MapEntityRenderer renderer = farmedItem.GetComponent<MapEntityRenderer>();
                    renderer.FadeIn(0.2f);
                    // Each product's flight starts 0.3 s after the previous one, so the items from
                    // one iteration leave in sequence.
                    new FlyingItem(farmedItem, Village.Instance.stockManager.GetStorageCell(farmedItem, true).Position, Village.Instance.stockManager, i * 0.3f);
                }
            }
            FMODUnity.RuntimeManager.PlayOneShot(farmingBuilding.GetSound());
            // Each iteration spends one hour of the selected villager's time, under the building's
            // skill requirement.
            VillagerSelector.Instance.SpendTime(1, farmingBuilding.GetSkillRequirement());
            iterationIndex++;
            // The chain schedules itself again until iterationCount iterations have run.
            if (iterationIndex < iterationCount)
            {
                Invoke("DoIteration", animationIterationDuration);
            }
        }

    }
}
