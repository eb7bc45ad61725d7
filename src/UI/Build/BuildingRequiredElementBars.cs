/*
 * Left-column entry of the build panel's material list, carrying a label and two star bars for
 * structure and thermal value. It reports pointer enter and exit to the parent BuildTabContent by
 * sibling index. SetSelected switches its background between hoveredColor and the colour it had on
 * Awake.
 */
using Jalmeria.Localization;
using Jalmeria.UI;
using Jalmeria.UI.Build;
using Jalmeria.UI.Tab.Content;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Build
{
    public class BuildingRequiredElementBars : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, RequiredMaterialListLeftColumnElement
    {
        public LocalizedUIText text;
        public BuildingStarBar structureBar;
        public BuildingStarBar thermalBar;
        public Color hoveredColor;

        private Color baseColor;

        private Image backgroundImage;
        private BuildTabContent buildTabContent;

        private void Awake()
        {
            buildTabContent = GetComponentInParent<BuildTabContent>();
            backgroundImage = GetComponent<Image>();
            // Captured once, so any colour given to the Image after Awake is overwritten when
            // SetSelected(false) restores this value.
            baseColor = backgroundImage.color;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            buildTabContent.SelectConstructiveProcessPartIndex(transform.GetSiblingIndex());
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            buildTabContent.UnselectConstructiveProcessPartIndex(transform.GetSiblingIndex());
        }

        public void SetSelected(bool selected)
        {
            backgroundImage.color = selected ? hoveredColor : baseColor;
        }
    }
}
