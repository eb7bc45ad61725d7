/*
 * Pages through a tutorial, showing one sprite and one localized text key per page. Setting
 * CurrentPageNumber refreshes the image, the text, the current/total label and both buttons. The
 * step methods clamp the index to the range of sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalmeria.Localization;

namespace Jalmeria.UI
{
    public class TutorialManual : MonoBehaviour
    {
        public Image pageImage;
        public LocalizedUIText pageText;
        public Text pageNumbers;
        public Sprite[] sprites;
        /// <summary>
        /// Uses the same page index as sprites, so it needs an entry for each sprite.
        /// </summary>
        public string[] textKeys;
        public Button previousButton;
        public Button nextButton;

        private int currentPageNumber;
        public int CurrentPageNumber
        {
            get
            {
                return currentPageNumber;
            }
            set
            {
                currentPageNumber = value;
                pageNumbers.text = LocalizationManager.Instance.GetTranslation("TutorialManualPageNumber")
                    .Replace("%current%", (currentPageNumber + 1).ToString())
                    .Replace("%total%", sprites.Length.ToString());
                pageImage.sprite = sprites[currentPageNumber];
                pageText.Key = textKeys[currentPageNumber];
                previousButton.interactable = currentPageNumber == 0 ? false : true;
                // Next is disabled on the last index, which is 4 when there are 5 pages.
                nextButton.interactable = currentPageNumber < sprites.Length - 1;
            }
        }

        private void Awake()
        {
            CurrentPageNumber = 0;
        }

        public void IncrementPageNumber()
        {
            CurrentPageNumber = Mathf.Min(currentPageNumber + 1, sprites.Length - 1);
        }

        public void DecrementPageNumber()
        {
            CurrentPageNumber = Mathf.Max(currentPageNumber - 1, 0);
        }
    }
}
