/*
 * Build tab button for one building. A click toggles that building's selection in the parent
 * BuildTabContent, and selection shows the button's disabled sprite as both its background and
 * highlight.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Build
{
    public class BuildingButton : MonoBehaviour
    {
        public Image icon;
        public Building.Building building;
        public BuildingButtonIndicator indicator;
        private Tab.Content.BuildTabContent buildTabContent;
        private Button button;
        private Sprite originalBackgroundSprite;
        private Sprite originalBackgroundHighlightedSprite;

        /// <summary>
        /// Caches the original background and highlight sprites so that SetSelected(false) can
        /// restore them.
        /// </summary>
        private void Awake()
        {
            buildTabContent = GetComponentInParent<Tab.Content.BuildTabContent>();
            button = GetComponent<Button>();
            originalBackgroundSprite = (button.targetGraphic as Image).sprite;
            originalBackgroundHighlightedSprite = button.spriteState.highlightedSprite;
        }

        public void Click()
        {
            // Clicking the button of the already-selected building passes null, which deselects
            // it.
            buildTabContent.SetSelectedBuildingButton(buildTabContent.SelectedBuilding == building ? null : this);
        }

        public void SetSelected(bool selected)
        {
            (button.targetGraphic as Image).sprite = selected ? button.spriteState.disabledSprite : originalBackgroundSprite;
            // spriteState is a struct, so it is copied, changed and assigned back for the change
            // to take effect.
            var state = button.spriteState;
            state.highlightedSprite = (selected ? button.spriteState.disabledSprite : originalBackgroundHighlightedSprite);
            button.spriteState = state;
        }
    }
}
