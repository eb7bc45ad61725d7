/*
 * Displays a rating as a row of star images found by Utility.GetComponentsOnlyInChildren, inactive
 * ones included, and cached on first use. Amount gives the first stars the on sprite and the rest
 * the off sprite. MaxStars controls how many stars are visible.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Build
{
    public class BuildingStarBar : MonoBehaviour
    {
        public Sprite onSprite;
        public Sprite offSprite;

        private Image[] starImages;
        private int amount;

        private void Awake()
        {
        }

        public int Amount
        {
            get
            {
                return amount;
            }

            set
            {
                // Values above the star count are clamped, e.g. 7 on a five-star bar stores 5;
                // zero turns every star off, and a negative value throws on the array lookup.
                amount = Mathf.Min(value, StarImages.Length);

                for (int i = 0; i < amount; i++)
                {
                    StarImages[i].sprite = onSprite;
                }
                for (int i = amount; i < StarImages.Length; i++)
                {
                    StarImages[i].sprite = offSprite;
                }
            }
        }

        public int MaxStars
        {
            set
            {
                // MaxStars only toggles visibility and leaves amount alone. With MaxStars 3 and
                // Amount 5, the two hidden stars still hold the on sprite.
                for (int i = 0; i < StarImages.Length; i++)
                {
                    StarImages[i].gameObject.SetActive(i < value);
                }
            }
        }

        private Image[] StarImages
        {
            get
            {
                if (starImages == null)
                {
                    starImages = Utility.GetComponentsOnlyInChildren<Image>(gameObject, true);
                }
                return starImages;
            }
        }
    }
}
