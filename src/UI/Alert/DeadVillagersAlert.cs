/*
 * Fills the dead-villagers alert with one row per villager in the report, showing a portrait and a
 * localized name, and shows the villager count as the quantity.
 */
using Jalmeria.EventReport;
using Jalmeria.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Alert
{
    public class DeadVillagersAlert : AbstractAlert
    {
        public GameObject villagerListContainer;
        public GameObject villagerInfoPrefab;
        public DeadVillagersReport report;

        public override void InitContent()
        {
            foreach (var villager in report.villagers)
            {
                var villagerInfo = Instantiate(villagerInfoPrefab, villagerListContainer.transform, false);
                // The text gets a localization key rather than a translated string.
                villagerInfo.GetComponentInChildren<LocalizedUIText>().Key = LocalizationManager.Instance.GetKey(villager.name, LocalizationManager.TranslationCateg.Villager);
                // GetComponentInChildren returns the first Image in the row's hierarchy, including
                // the row itself.
                villagerInfo.GetComponentInChildren<Image>().sprite = villager.portrait;
            }
            SetQuantity(report.villagers.Count);
        }
    }
}
