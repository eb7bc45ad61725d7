/*
 * Base for alert icons. Each subclass fills its content in InitContent and calls SetQuantity. The
 * icon flickers through a shared material until the pointer first enters it, and clicking hides
 * its tooltips and destroys it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Alert
{
    public abstract class AbstractAlert : MonoBehaviour, IPointerEnterHandler
    {
        public Image quantityBackground;
        public Text quantityText;

        private void Start()
        {
            GetComponent<Image>().material = UIManager.Instance.alertFlickerMaterial;
        }

        /// <summary>
        /// Passing -1 hides the quantity badge; the text is still set.
        /// </summary>
        protected void SetQuantity(int quantity)
        {
            quantityText.text = quantity.ToString();
            quantityBackground.gameObject.SetActive(quantity != -1);
        }

        public abstract void InitContent();

        public void Click()
        {
            Utility.HideToolTips(gameObject);
            Destroy(gameObject);
        }

        /// <summary>
        /// Swapping to the default material stops the flicker for good, because nothing restores
        /// the flicker material.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            GetComponent<Image>().material = UIManager.Instance.defaultSpriteMaterial;
        }
    }
}
