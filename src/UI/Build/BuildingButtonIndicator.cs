/*
 * Decorates a building button according to which component the building carries. The checks run in
 * the order warehouse, dwelling, workshop, farming building. Warehouses and dwellings show a count
 * next to their background sprite. Workshops borrow the default icon of the matching craft group
 * button, and farming buildings use a fixed sprite. The optional tooltip is filled from localized
 * templates. While the component is enabled, a language change re-runs SetBuilding so the tooltip
 * follows the new language.
 */
using Jalmeria.Building;
using Jalmeria.Localization;
using Jalmeria.UI;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Build
{
    public class BuildingButtonIndicator : MonoBehaviour
    {
        public Image backgroundImage;
        public Text indicatorText;
        public Sprite dwellingBackground;
        public Sprite warehouseBackground;
        public Sprite farmingBuildingBackground;

        public LayoutElement layoutElement;
        public Text tooltipText;

        private void OnEnable()
        {
            // Paired with the removal in OnDisable. A language change that happens while the
            // indicator is disabled is not picked up until SetBuilding runs again.
            LocalizationManager.Instance.onLanguageChanged += UpdateTooltipText;
        }

        private void OnDisable()
        {
            LocalizationManager.Instance.onLanguageChanged -= UpdateTooltipText;
        }

        Building.Building building;

        public void SetBuilding(Building.Building building)
        {
            // Kept so that UpdateTooltipText can rebuild everything for the same building.
            this.building = building;
            // Stays null for workshops, farming buildings and buildings with none of the four
            // components, which hides the count text below.
            string amountString = null;

            Warehouse warehouse = building.GetComponent<Warehouse>();
            if (warehouse != null)
            {
                backgroundImage.sprite = warehouseBackground;
                amountString = warehouse.storageSlots.Length.ToString();

                if (tooltipText != null)
                {
                    tooltipText.text = LocalizationManager.Instance.GetTranslation("WarehouseIndicatorTooltip").Replace("%count%", warehouse.storageSlots.Length.ToString());
                }
            }
            else
            {
                Dwelling dwelling = building.GetComponent<Dwelling>();
                if (dwelling != null)
                {
                    backgroundImage.sprite = dwellingBackground;
                    amountString = dwelling.villagers.Length.ToString();

                    if (tooltipText != null)
                    {
                        tooltipText.text = LocalizationManager.Instance.GetTranslation("DwellingIndicatorTooltip").Replace("%count%", dwelling.villagers.Length.ToString());
                    }
                }
                else
                {
                    Workshop workshop = building.GetComponent<Workshop>();
                    if (workshop != null)
                    {
                        backgroundImage.sprite = UIManager.Instance.craftTabContent.GetCraftGroupButton(workshop.itemGroup).defaultIcon;

                        if (tooltipText != null)
                        {
                            tooltipText.text = LocalizationManager.Instance.GetTranslation("WorkshopIndicatorTooltip").Replace("%category%", LocalizationManager.Instance.GetTranslation(workshop.itemGroup.name, LocalizationManager.TranslationCateg.ItemGroup));
                        }
                    }
                    else
                    {
                        FarmingBuilding farm = building.GetComponent<FarmingBuilding>();
                        if (farm != null)
                        {
                            backgroundImage.sprite = farmingBuildingBackground;

                            if (tooltipText != null)
                            {
                                tooltipText.text = LocalizationManager.Instance.GetTranslation("FarmingBuildingIndicatorTooltip");
                            }
                        }
                        else
                        {
                            // A building with none of the four components hides the whole
                            // indicator, though the count handling below still runs.
                            gameObject.SetActive(false);
                        }

                    }
                }
            }

            if (amountString != null)
            {
                indicatorText.text = amountString;
            }

            // With a count, the text shows and the LayoutElement is disabled. Without one, the
            // text hides and the LayoutElement is enabled. E.g. a dwelling whose villagers array
            // has length 3 shows "3".
            indicatorText.gameObject.SetActive(amountString != null);
            layoutElement.enabled = amountString == null;
        }

        private void UpdateTooltipText()
        {
            SetBuilding(building);
        }
    }
}
