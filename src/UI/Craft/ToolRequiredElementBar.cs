/*
 * A label and one star bar for a tool requirement, with background highlighting through
 * SetSelected against the colour captured on Awake.
 */
using Jalmeria.Localization;
using Jalmeria.UI;
using Jalmeria.UI.Build;
using Jalmeria.UI.Craft;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Craft
{
    public class ToolRequiredElementBar : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public LocalizedUIText text;
        public BuildingStarBar structureBar;
        public Color hoveredColor;

        private Color baseColor;

        private Image backgroundImage;

        private void Awake()
        {
            backgroundImage = GetComponent<Image>();
            baseColor = backgroundImage.color;
        }

        /// <summary>
        /// Pointer events are accepted but cause nothing here; the highlight changes only through
        /// SetSelected.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }

        public void SetSelected(bool selected)
        {
            backgroundImage.color = selected ? hoveredColor : baseColor;
        }
    }
}
