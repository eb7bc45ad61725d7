/*
 * Name cell in the left column of a required-material list. SetSelected swaps its background
 * between hoveredColor and the colour recorded on Awake. It has no pointer handlers, so its
 * highlight depends entirely on whoever calls SetSelected.
 */
using Jalmeria.Localization;
using Jalmeria.UI;
using Jalmeria.UI.Craft;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Craft
{
    public class RequiredElementName : MonoBehaviour, RequiredMaterialListLeftColumnElement
    {
        public Image backgroundImage;
        public LocalizedUIText nameText;
        public Color hoveredColor;

        private Color baseColor;

        private void Awake()
        {
            baseColor = backgroundImage.color;
        }

        public void SetSelected(bool selected)
        {
            backgroundImage.color = selected ? hoveredColor : baseColor;
        }
    }
}
