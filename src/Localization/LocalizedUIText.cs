/*
 * Keeps the sibling Text component showing the translation of its key. The text refreshes when the
 * key is set, when the object is enabled, and on every language change while it stays enabled.
 */
namespace Jalmeria.Localization
{
    using ExposeProperty;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Text))]
    public class LocalizedUIText : ExposableMonobehaviour
    {
        [SerializeField, HideInInspector]
        private string key;
        private static bool firstUpdate = true;

        [ExposeProperty]
        public string Key
        {
            get { return key; }
            set
            {
                key = value;
                UpdateText();
            }
        }

        private void UpdateText()
        {
            if (firstUpdate)
            {
                // The first update across all instances runs an extra lookup. That builds the
                // dictionary and may restore the saved language and fire onLanguageChanged before
                // the text is set below.
                firstUpdate = false;
                LocalizationManager.Instance.GetTranslation(key);
            }
            GetComponent<Text>().text = LocalizationManager.Instance.GetTranslation(key);
        }

        void OnEnable()
        {
            LocalizationManager.Instance.onLanguageChanged += UpdateText;
            UpdateText();
        }

        void OnDisable()
        {
            LocalizationManager.Instance.onLanguageChanged -= UpdateText;
        }
    }
}
