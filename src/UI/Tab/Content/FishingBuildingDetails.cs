/*
 * Drives the fishing building's detail panel: the player picks a number of hours on the time bar,
 * and fishing runs one timed iteration per hour. CanFish checks the choice and writes the status
 * message, and it runs again on every content update, language change and slider change. Fish
 * works out each zone's yield, scaled by the selected villager's skill, and blocks all
 * interactions. DoIteration then chains itself through Invoke; each step spawns catches that fly
 * to storage and spends one hour. When the button's progress animation ends, item listeners are
 * raised and interactions are permitted again.
 */
using DG.Tweening;
using FMODUnity;
using Jalmeria.Building;
using Jalmeria.Localization;
using Jalmeria.Map;
using Jalmeria.Recipe;
using Jalmeria.UI.Time;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Tab.Content
{
	public class FishingBuildingDetails : BuildingDetails
	{
		public SelectTimeAmountBar selectTimeAmountBar;
		public ProgressBarAnim fishButtonAnim;
		public SkillRequirement fishingSkillRequirement;
		public Text messageText;
		public StorageRequirementIcon storageRequirementIcon;
		public float fishingAnimationIterationDuration;
		[EventRef]
		public string fishSound;

		private FishingBuilding fishingBuilding;
		/// <summary>
		/// Parallel arrays indexed by fish zone, filled by Fish and read by each DoIteration.
		/// </summary>
		private ItemOnMap[] fishingProducts;
		private float[] fishingProbabilities;
		/// <summary>
		/// Counts completed iterations toward iterationCount, which is the number of hours chosen
		/// when fishing started.
		/// </summary>
		private int iterationIndex;
		private int iterationCount;

		private void Awake()
		{
			// Subscribed once for the component's lifetime; in this class it is the only path that
			// permits interactions again after fishing.
			fishButtonAnim.animationEndedListeners += OnFishButtonAnimationEnd;
		}

		protected override void OnEnable() {
			base.OnEnable();

			LocalizationManager.Instance.onLanguageChanged += UpdateFishMessage;
			selectTimeAmountBar.timeSliderValueChangeListeners += UpdateFishMessage;
		}

		protected override void OnDisable() {
			base.OnDisable();

			LocalizationManager.Instance.onLanguageChanged -= UpdateFishMessage;
			selectTimeAmountBar.timeSliderValueChangeListeners -= UpdateFishMessage;
		}

		public override void SetSelectedEntity(object entity) {
			base.SetSelectedEntity(entity);

			// Null if the entity is not a FishingBuilding.
			fishingBuilding = entity as FishingBuilding;
		}

		public override void UpdateContent() {
			base.UpdateContent();

			selectTimeAmountBar.UpdateValidity();
			UpdateFishMessage();
		}

		public void Fish(bool flicker = false)
		{
			if (CanFish(flicker))
			{
				// Interactions stay blocked until FishAnimationEnd.
				InteractionManager.Instance.SetAllInteractionsPermitted(false);
				fishingProducts = new ItemOnMap[fishingBuilding.fishZoneTypes.Length];
				fishingProbabilities = new float[fishingProducts.Length];
				iterationCount = selectTimeAmountBar.CurrentReqTime;

				for (int i = 0; i < fishingBuilding.fishZoneTypes.Length; i++)
				{
					// Base zone probability times the skill factor at the floor of the villager's
					// skill progress; for example, 0.8 with a factor of 1.5 gives 1.2 fish
					// expected per hour.
					fishingProbabilities[i] = fishingBuilding.probabilities[i] *
						GameConstants.Instance.FishingSkillFactors[Mathf.FloorToInt(Utility.GetProgress(VillagerSelector.Instance.SelectedVillager, fishingSkillRequirement.skill))];
					fishingProducts[i] = fishingBuilding.fishZoneTypes[i].fishedItem;
				}

				StartFishingAnimation();
			}
		}
		
		private void OnFishButtonAnimationEnd()
		{
			FishAnimationEnd();
		}
		
		private void FishAnimationEnd()
		{
			if (Village.Village.Instance.villageItemsChanged != null)
			{
				Village.Village.Instance.villageItemsChanged();
			}

			UpdateContent();
			InteractionManager.Instance.SetAllInteractionsPermitted(true);
		}

		private bool CanFish(bool flicker = false)
		{
			string message = null;

			// Checks run in priority order. The first failure sets the message, but later failing
			// checks still flicker their own widgets.
			if (selectTimeAmountBar.CurrentReqTime == 0 && message == null)
			{
				message = LocalizationManager.Instance.GetTranslation("FarmTimeZero");
			}

			if (VillagerSelector.Instance.SelectedVillager.actionTime < selectTimeAmountBar.CurrentReqTime)
			{
				if (message == null)
				{
					message = LocalizationManager.Instance.GetTranslation("NotEnoughTimeMessage");
				}

				if (flicker)
				{
					UIManager.Instance.StartImageFlickering(selectTimeAmountBar.timeToSpendBackgroundImage, 0.25f);
					UIManager.Instance.StartImageFlickering(VillagerSelector.Instance.selectedVillagerPanel.villagerTimeBar.requiredTimeBarImage, 0.25f);
				}
			}

			Item.Item[] items = new Item.Item[fishingBuilding.fishZoneTypes.Length];
			int[] quantities = new int[items.Length];

			for (int i = 0; i < items.Length; i++)
			{
				items[i] = fishingBuilding.fishZoneTypes[i].fishedItem.Item;
				// Storage is checked for each iteration's rounded-up yield per zone, e.g.
				// probability 1.2 needs room for 2, and for every hour chosen.
				quantities[i] = Mathf.CeilToInt(fishingBuilding.probabilities[i]);
			}

			if (!Village.Village.Instance.stockManager.CanStore(items, quantities, selectTimeAmountBar.CurrentReqTime))
			{
				if (message == null)
				{
					message = LocalizationManager.Instance.GetTranslation("WarehousesFullMessage");
				}

				if (flicker)
				{
					UIManager.Instance.StartImageFlickering(storageRequirementIcon.backgroundImage, 0.25f);
				}
			}

			if (message == null)
			{
				messageText.text = LocalizationManager.Instance.GetTranslation("CanFarmMessage");
				return true;
			}
			else
			{
				messageText.text = message;
				if (flicker)
				{
					// Four 0.25 s yoyo loops last one second, which matches the delay before
					// StopImageFlickering.
					messageText.DOColor(Color.red, 0.25f).SetLoops(4, LoopType.Yoyo);
					Invoke("StopImageFlickering", 1);
				}
				return false;
			}
		}

		private void StopImageFlickering()
		{
			UIManager.Instance.StopBrightFlicker();
		}

		private void UpdateFishMessage()
		{
			// Rewrites messageText through CanFish without flickering.
			CanFish(false);
		}

		public void StartFishingAnimation()
		{
			iterationIndex = 0;
			// The first catch comes after one iteration duration, and the button animation spans
			// all iterations, so its end lines up with the last one.
			Invoke("DoIteration", fishingAnimationIterationDuration);
			fishButtonAnim.StartAnim(fishingAnimationIterationDuration * iterationCount);
		}

		private void DoIteration()
		{
			for (int i = 0; i < fishingProducts.Length; i++)
			{
				// The whole part always yields, and the fraction is the chance of one more. For
				// example, 1.2 gives 1 fish plus a second one 20% of the time, and 0.3 gives
				// nothing 70% of the time.
				int productQuantity = Mathf.FloorToInt(fishingProbabilities[i]) + (Random.Range(0f, 1f) < (fishingProbabilities[i] % 1) ? 1 : 0);

				if (productQuantity > 0)
				{
					// Each catch is a new instance, and its name gets the quantity appended.
					ItemOnMap fishedItem = Instantiate(fishingBuilding.fishZoneTypes[i].fishedItem);
					fishedItem.Quantity = productQuantity;
					fishedItem.name += " x" + fishedItem.quantity;

					MapEntity buildingMapEntity = fishingBuilding.GetComponent<MapEntity>();

					// The catch is placed at the building's center in map coordinates before it
					// flies to storage.
					Village.Village.Instance.levelMap.AddEntity(fishedItem.GetComponent<MapEntity>(), buildingMapEntity.positionOnMap.x + buildingMapEntity.physicsModel.Width / 2, buildingMapEntity.positionOnMap.y + buildingMapEntity.physicsModel.Height / 2, true);
					Map.Renderer.MapEntityRenderer itemOnMapRenderer = fishedItem.GetComponent<Map.Renderer.MapEntityRenderer>();
					itemOnMapRenderer.FadeIn(0.2f);

					// Each later zone starts 0.3 s after the one before, which staggers the
					// flights.
					new FlyingItem(fishedItem, Village.Village.Instance.stockManager.GetStorageCell(fishedItem, true).Position, Village.Village.Instance.stockManager, i * 0.3f);
				}
			}

			RuntimeManager.PlayOneShot(fishSound);

			// Each iteration costs the villager one hour, spent against fishingSkillRequirement.
			VillagerSelector.Instance.SpendTime(1, fishingSkillRequirement);

			iterationIndex++;
			// Reschedules itself until iterationCount iterations have run.
			if (iterationIndex < iterationCount)
			{
				Invoke("DoIteration", fishingAnimationIterationDuration);
			}
		}
	}
}
