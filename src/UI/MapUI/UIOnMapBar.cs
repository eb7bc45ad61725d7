/*
 * Horizontal bar whose fill sprite width is set to a fraction of the background width, either at
 * once or tweened with DOTween.
 */
using DG.Tweening;
using UnityEngine;

namespace Jalmeria.UI.MapUI
{
    public class UIOnMapBar : MonoBehaviour
    {
        private const float DEFAULT_DURATION = 1;
        public SpriteRenderer barBg;
        public SpriteRenderer barFill;

        public void SetFillPercentage(float fillPercentage, bool tween = false, float duration = DEFAULT_DURATION)
        {
            // A value of 1 fills the whole bar. For example, 0.5 on a 40-wide background gives a
            // fill 20 wide.
            float fillWidth = barBg.size.x * fillPercentage;
            if (tween)
            {
                DOTween.To(() => BarFillX, x => BarFillX = x, fillWidth, duration).SetEase(Ease.InOutSine);
            }
            else
            {
                BarFillX = fillWidth;
            }
        }

        private float BarFillX
        {
            get { return barFill.size.x; }
            set { barFill.size = new Vector2(value, barFill.size.y); }
        }
    }
}
