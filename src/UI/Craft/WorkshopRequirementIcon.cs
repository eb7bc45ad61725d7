/*
 * Shows whether a recipe's workshop requirement is met. The icon is hidden when the requirement
 * names no workshop prefab. Otherwise its background is okSprite or koSprite, depending on whether
 * the village has that workshop. The tooltip gets the workshop's localized name and icon.
 */
using Jalmeria.Building;
using Jalmeria.Localization;
using Jalmeria.Recipe;
using Jalmeria.Village;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Craft
{
    public class WorkshopRequirementIcon : MonoBehaviour
    {
        public Sprite okSprite;
        public Sprite koSprite;
        public Image backgroundImage;
        public Text toolTipTitleText;
        public Image toolTipWorkshopIcon;

        public void SetRequirement(WorkshopRequirement requirement)
        {
            gameObject.SetActive(requirement.workshopPrefab != null);

            if (requirement.workshopPrefab != null)
            {
                bool workshopAvailable = Village.Village.Instance.HasWorkshop(requirement.workshopPrefab);

                backgroundImage.sprite = workshopAvailable ? okSprite : koSprite;
                toolTipTitleText.text = LocalizationManager.Instance.GetTranslation("WorkshopReqTitle").Replace("%workshop%", LocalizationManager.Instance.GetTranslation(requirement.workshopPrefab.name, LocalizationManager.TranslationCateg.MapEntity));
                // Requires the workshop prefab to carry a Building component, whose icon is used
                // here.
                toolTipWorkshopIcon.sprite = requirement.workshopPrefab.GetComponent<Building.Building>().icon;
            }
        }
    }
}
