/*
 * Fills the alert with one icon frame per destroyed building in the report, and shows their count
 * as the quantity.
 */
using Jalmeria.EventReport;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Alert
{
    public class DestroyedBuildingsAlert : AbstractAlert
    {
        public GameObject iconsContainer;
        public ItemTypeFrame itemTypeFramePrefab;
        public DestroyedBuildingsReport report;

        public override void InitContent()
        {
            foreach (var icon in report.destroyedBuildingIcons)
            {
                var itemTypeFrame = Instantiate(itemTypeFramePrefab, iconsContainer.transform, false);
                itemTypeFrame.itemIcon.sprite = icon;
            }
            // The count equals the number of icons, including repeated icons.
            SetQuantity(report.destroyedBuildingIcons.Count);
        }
    }
}
