/*
 * Extends the building details with a dwelling's residents: a slot count, a localized "occupied of
 * total" title and one villager panel per occupied slot. While the tab is enabled, the title is
 * also rebuilt whenever the language changes.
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

    public class DwellingDetails : BuildingDetails
    {
        public Text slotCountText;
        public Text titleText;
        public GameObject villagerListContainer;
        public VillagerPanel villagerPanelPrefab;
        private Dwelling dwelling;

        protected override void OnEnable()
        {
            base.OnEnable();
            LocalizationManager.Instance.onLanguageChanged += UpdateTitle;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            LocalizationManager.Instance.onLanguageChanged -= UpdateTitle;
        }

        /// <summary>
        /// The base method reads the Building component, but this cast needs the entity itself to
        /// be a Dwelling for the later calls to work.
        /// </summary>
        public override void SetSelectedEntity(object entity)
        {
            base.SetSelectedEntity(entity);
            dwelling = entity as Dwelling;
        }

        public override void UpdateContent()
        {
            base.UpdateContent();
            // Shows the total slot count with empty slots included; only UpdateTitle counts the
            // occupied ones.
            slotCountText.text = dwelling.villagers.Length.ToString();
            UpdateTitle();

            Utility.RemoveAllChildren(villagerListContainer);
            // Null entries are empty slots and get no panel.
            foreach (Villager villager in dwelling.villagers)
            {
                if (villager != null)
                {
                    VillagerPanel panel = Instantiate(villagerPanelPrefab, villagerListContainer.transform, false);
                    panel.SetVillager(villager);
                }
            }
        }

        void UpdateTitle()
        {
            // Example: villagers [A, null, B] give a total of 3 and an occupied count of 2, which
            // are put into the %total% and %occupied% placeholders of the translated text.
            int totalSlotCount = dwelling.villagers.Length;
            int occupiedSlotCount = 0;
            foreach (Villager villager in dwelling.villagers)
            {
                if (villager != null)
                    occupiedSlotCount++;
            }

            titleText.text = LocalizationManager.Instance.GetTranslation("OccupiedDwellingSlots")
                .Replace("%occupied%", occupiedSlotCount.ToString())
                .Replace("%total%", totalSlotCount.ToString());
        }


    }
}
