/*
 * A row in the build panel's required-material list. It forwards pointer enter and exit to the
 * parent BuildTabContent by sibling index, and it highlights itself when SetSelected is called.
 * SetSelected(false) restores the background colour captured on Awake.
 */
using Jalmeria.Building;
using Jalmeria.UI.Material;
using Jalmeria.UI.Tab.Content;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Build
{
    public class BuildingMaterialSelector : RequiredMaterialSelector, IPointerEnterHandler, IPointerExitHandler
    {
        public Color hoveredColor;

        private Color baseColor;

        private Image backgroundImage;
        private BuildTabContent buildTabContent;

        private void Awake()
        {
            buildTabContent = GetComponentInParent<BuildTabContent>();
            backgroundImage = GetComponent<Image>();
            baseColor = backgroundImage.color;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The sibling index serves as the row's identity, so reordering rows under the same
            // parent changes which part gets selected.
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
