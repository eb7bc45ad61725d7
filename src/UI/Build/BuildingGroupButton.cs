/*
 * A group tab in the build panel. On Awake it finds the BuildTabContent among its parents, and on
 * Click it reports itself as the selected group. GroupTitleKey maps buildingGroupName to its
 * localization key in the BuildingGroup category and is recomputed on each read.
 */
using Jalmeria.Localization;
using Jalmeria.UI;
using Jalmeria.UI.Tab.Content;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Build
{
    public class BuildingGroupButton : MonoBehaviour
    {
        public Image icon;
        public Sprite defaultIcon;
        public Sprite selectedIcon;
        public string buildingGroupName;

        private BuildTabContent buildingTabContent;

        public string GroupTitleKey
        {
            get
            {
                return LocalizationManager.Instance.GetKey(buildingGroupName, LocalizationManager.TranslationCateg.BuildingGroup);
            }
        }

        private void Awake()
        {
            buildingTabContent = GetComponentInParent<BuildTabContent>();
        }

        public void Click()
        {
            buildingTabContent.SetSelectedGroupButton(this);
        }
    }
}
