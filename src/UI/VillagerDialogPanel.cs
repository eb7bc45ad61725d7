/*
 * Shows a line spoken by a villager: a portrait, a localized name label and the dialog text in
 * quotes. It keeps the villager and the text key rather than translated strings, so both labels
 * can be rebuilt on a language change. SetText can update the text without showing it, or activate
 * the panel and fade it in. FadeOutIfNotTooEarly enforces a minimum reading time.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalmeria.Localization;
using Jalmeria.Village;

namespace Jalmeria.UI
{
    public class VillagerDialogPanel : MonoBehaviour
    {
        public Image portrait;
        public Text nameText;
        public Text dialogText;

        private Villager speakingVillager;
        private string dialogTextKey;

        private static VillagerDialogPanel instance;
        /// <summary>
        /// Set in the constructor, so it refers to the last instance created.
        /// </summary>
        public static VillagerDialogPanel Instance { get { return instance; } }

        private float lastOpeningTime;
        public float minReadingTime = 2; // sec

        public VillagerDialogPanel()
        {
            instance = this;
        }

        public void SetDialog(Villager villager, string dialog)
        {
            SetSpeakingVillager(villager);
            SetText(dialog);
        }

        public void SetSpeakingVillager(Villager villager)
        {
            speakingVillager = villager;
            portrait.sprite = villager.portrait;
            UpdateVillagerNameText();
        }

        public void SetText(string text)
        {
            // The one-argument form always shows the panel.
            SetText(text, true);
        }

        public void SetText(string textKey, bool showDialog)
        {
            dialogTextKey = textKey;
            UpdateDialogText();

            if (showDialog)
            {
                // Activating the object first fires OnEnable, which subscribes to language changes
                // and restarts the reading timer. If the panel is already active, the timer is not
                // restarted.
                gameObject.SetActive(true);
                GetComponent<FadingUI>().FadeIn();
            }
        }


        // manage events
        private void OnEnable()
        {
            LocalizationManager.Instance.onLanguageChanged += OnLanguageChanged;
            lastOpeningTime = UnityEngine.Time.time;
        }
        private void OnDisable()
        {
            LocalizationManager.Instance.onLanguageChanged -= OnLanguageChanged;
        }
        private void OnLanguageChanged()
        {
            UpdateVillagerNameText();
            // speakingVillager must be set before any language change, because the name label
            // reads it.
            UpdateDialogText();
        }


        private void UpdateVillagerNameText()
        {
            nameText.text = LocalizationManager.Instance.GetTranslation("DialogPanelVillagerName")
                .Replace("%villagerName%", LocalizationManager.Instance.GetTranslation(speakingVillager.name, LocalizationManager.TranslationCateg.Villager));
        }
        private void UpdateDialogText()
        {
            dialogText.text = "\"" + LocalizationManager.Instance.GetTranslation(dialogTextKey) + "\"";
        }

        public void FadeOutIfNotTooEarly()
        {
            if (UnityEngine.Time.time - lastOpeningTime >= minReadingTime)
                GetComponent<FadingUI>().FadeOut();
        }
    }
}
