/*
 * Sizes the Image on this object to its parent once in Start; AdjustSize can be called again after
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI
{
    public class OptimalSizeImage : MonoBehaviour
    {
        void Start()
        {
            AdjustSize();
        }

        public void AdjustSize()
        {
            Utility.MakeImageFitParentButNotPixelated(GetComponent<Image>());
        }
    }
}
