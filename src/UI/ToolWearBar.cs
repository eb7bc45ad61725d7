/*
 * Draws a tool's wear as two bar segments scaled to the bar's preferred width. Red shows the uses
 * a task needs, and blue shows what remains after it, never below 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI
{
    public class ToolWearBar : MonoBehaviour
    {
        public Image blueBarImage;
        public Image redBarImage;
        public Text blueBarText;
        public Text redBarText;

        public void SetParams(int originalTotalUses, int remainingUses, int requiredUses)
        {
            // Example: a width of 200 with 10 total uses gives 20 per use. With 7 remaining and 3
            // required, blue is 4 uses (width 80) and red is 60.
            float valueToWidth = GetComponent<LayoutElement>().preferredWidth / originalTotalUses;

            int blueBarValue = Mathf.Max(0, remainingUses - requiredUses);
            blueBarImage.GetComponent<LayoutElement>().preferredWidth = valueToWidth * blueBarValue;
            blueBarText.text = blueBarValue.ToString();

            redBarImage.GetComponent<LayoutElement>().preferredWidth = valueToWidth * requiredUses;
            redBarText.text = requiredUses.ToString();
        }
    }
}
