/*
 * Fills the shared part of a building's detail tab: icon, localized name and description, one
 * small frame per chosen essence, and the structure and thermic star bars. SetSelectedEntity must
 * run before UpdateContent, because UpdateContent reads the Building component it stores.
 * Subclasses call both base methods first and then add their own panels.
 */
namespace Jalmeria.UI.Tab.Content
{
    using UnityEngine;
    using UnityEngine.UI;
    using Jalmeria.Building;
    using Jalmeria.Recipe;
    using Jalmeria.Village;
    using Jalmeria.Localization;
    using Jalmeria.UI.VillagerUI;
    using Jalmeria.UI.MapUI;
    using Jalmeria.UI.Time;

    public abstract class BuildingDetails : EntityDetails
    {
        public Image buildingImage;
        public Jalmeria.Localization.LocalizedUIText buildingNameText;
        public Jalmeria.Localization.LocalizedUIText buildingDescriptionText;
        public GameObject usedMaterialsContainer;
        public ItemTypeFrame itemTypeFrameSmallPrefab;
        public UI.Build.BuildingStarBar structureBar, thermicBar;
        public GameObject structureLabel, thermicLabel, usedMaterialsLabel;

        private Building building;

        /// <summary>
        /// Takes the Building component from the entity's GameObject, so the entity must be a
        /// MonoBehaviour whose object carries a Building.
        /// </summary>
        public override void SetSelectedEntity(object entity)
        {
            building = (entity as MonoBehaviour).GetComponent<Building>();
        }

        public override void UpdateContent()
        {
            buildingImage.sprite = building.icon;
            buildingImage.GetComponent<OptimalSizeImage>().AdjustSize();
            buildingNameText.Key = LocalizationManager.Instance.GetKey(building.name, LocalizationManager.TranslationCateg.MapEntity);
            buildingDescriptionText.Key = LocalizationManager.Instance.GetKey(building.name, LocalizationManager.TranslationCateg.MapEntityDesc);

            // Essences list
            Utility.RemoveAllChildren(usedMaterialsContainer);

            // Old frames are removed first so that frames from a building shown earlier do not
            // remain. Index i also selects the matching material through GetChosenMaterialItem.
            for (int i = 0; i < building.buildingChosenEssences.Length; i++)
            {
                ItemTypeFrame frame = Instantiate(itemTypeFrameSmallPrefab, usedMaterialsContainer.transform, false);
                frame.SetItem(building.GetChosenMaterialItem(i));
            }

            // The bars are refreshed only for buildings with structure. With maxStructure 0, the
            // five elements below are hidden and the bars keep whatever values they last had.
            if (building.maxStructure > 0)
            {
                structureBar.MaxStars = building.maxStructure;
                structureBar.Amount = building.CurrentStructure;
                thermicBar.MaxStars = building.maxThermic;
                thermicBar.Amount = building.CurrentThermic;
            }
            structureLabel.gameObject.SetActive(building.maxStructure > 0);
            structureBar.gameObject.SetActive(building.maxStructure > 0);
            thermicLabel.gameObject.SetActive(building.maxStructure > 0);
            thermicBar.gameObject.SetActive(building.maxStructure > 0);
            usedMaterialsLabel.gameObject.SetActive(building.maxStructure > 0);
        }

    }
}
