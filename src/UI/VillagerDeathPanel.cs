/*
 * Announces a villager's death with a portrait and a localized message chosen by the cause.
 * SetData stores the name and cause so UpdateText can rebuild the message on a language change,
 * then fades the panel in. FadeOutIfNotTooEarly ignores close requests during the first
 * minReadingTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalmeria.Localization;
using Jalmeria.Village;

namespace Jalmeria.UI
{
    public class VillagerDeathPanel : MonoBehaviour
    {
        public Image portrait;
        public Text text;
        public string starvationKey;
        public string hypothermiaKey;
        public float minReadingTime = 2; // sec

        private static VillagerDeathPanel instance;
        private float lastOpeningTime;
        private string villagerName;
        private Village.Village.DeathCause deathCause;

        // manage events
        private void OnEnable()
        {
            LocalizationManager.Instance.onLanguageChanged += UpdateText;
            // The reading timer starts when the object is enabled, not when SetData is called.
            lastOpeningTime = UnityEngine.Time.time;
        }
        private void OnDisable()
        {
            LocalizationManager.Instance.onLanguageChanged -= UpdateText;
        }


        public void SetData(Villager villager, Village.Village.DeathCause deathCause)
        {
            portrait.sprite = villager.portrait;
            villagerName = villager.name;
            this.deathCause = deathCause;

            UpdateText();
            GetComponent<FadingUI>().FadeIn();
        }

        public void UpdateText()
        {
            string key = null;

            switch (deathCause)
            {
            case Village.Village.DeathCause.Starvation:
                key = starvationKey;
                break;
            case Village.Village.DeathCause.Hypothermia:
                key = hypothermiaKey;
                break;
            }

            text.text = LocalizationManager.Instance.GetTranslation(key)
                .Replace("%name%", villagerName);
        }

        public void FadeOutIfNotTooEarly()
        {
            // Example: if the panel opened at 10 s and minReadingTime is 2, a request at 11.5 s is
            // ignored and one at 12 s fades the panel out.
            if (UnityEngine.Time.time - lastOpeningTime >= minReadingTime)
                GetComponent<FadingUI>().FadeOut();
        }
    }
}
