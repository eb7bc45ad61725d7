/*
 * Shows a tooltip on pointer enter by moving its content under the shared tooltip layer. On exit
 * it hides the content and moves it back to the parent recorded in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalmeria.UI
{
    public class ToolTipDisplayer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public GameObject toolTipContent;

        private Transform toolTipOriginalParent;

        private void Awake()
        {
            // Recorded once so that HideToolTip can return the content after it has been moved to
            // another parent.
            toolTipOriginalParent = toolTipContent.transform.parent;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Passing true keeps the tooltip's world position while its parent changes.
            toolTipContent.transform.SetParent(ToolTipLayer.Instance.transform, true);
            toolTipContent.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            HideToolTip();
        }

        public void HideToolTip()
        {
            if (toolTipOriginalParent == null)
                toolTipOriginalParent = toolTipContent.transform.parent; // toolTip already moved, but parent lost

            toolTipContent.SetActive(false);
            toolTipContent.transform.SetParent(toolTipOriginalParent, true);
        }
    }
}
