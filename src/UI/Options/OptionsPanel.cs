/*
 * Options screen that wires up language, three volume sliders, key rebinding, resolution and
 * fullscreen. Start fills the controls from the current settings. The change handlers apply each
 * setting at once and store it in PlayerPrefs, while resolution, fullscreen and key bindings are
 * applied and saved only when the panel is disabled. The Cancel input closes the panel and can
 * reopen another one.
 */
using Jalmeria.Audio;
using Jalmeria.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Options
{
    public class OptionsPanel : MonoBehaviour
    {
        public Dropdown languageDropdown;
        public Slider masterSlider;
        public Slider musicSlider;
        public Slider sfxSlider;
        public RebindingMenu rebindingMenu;
        public ScreenManager screenManager;
        public Dropdown resolutionDropdown;
        public Toggle fullscreenToggle;
        public FadingUI reopenOnCancel;

        private void Start()
        {
            languageDropdown.ClearOptions();
            languageDropdown.AddOptions(LocalizationManager.Instance.GetLanguageNames());
            // The dropdown index is reused as an index into LANGUAGES in OnLanguageSelected.
            languageDropdown.value = LocalizationManager.Instance.CurrentLanguageIndex;

            masterSlider.value = AudioManager.Instance.GetMasterVolume();
            musicSlider.value = AudioManager.Instance.GetMusicVolume();
            sfxSlider.value = AudioManager.Instance.GetSFXVolume();

            resolutionDropdown.ClearOptions();
            resolutionDropdown.AddOptions(screenManager.ValidResolutionStrings);
            resolutionDropdown.value = screenManager.CurrentResolutionIndex;
            fullscreenToggle.isOn = Screen.fullScreen;
        }

        private void OnDisable()
        {
            // Any disable of the panel applies the chosen resolution and fullscreen state, then
            // writes key bindings and PlayerPrefs to disk.
            screenManager.ApplyResolution(screenManager.ValidResolutions[resolutionDropdown.value], fullscreenToggle.isOn, true);
            rebindingMenu.Save();
            PlayerPrefs.Save();
        }

        public void OnLanguageSelected()
        {
            LocalizationManager.Instance.CurrentLanguageIndex = languageDropdown.value;
            PlayerPrefs.SetString("Language", LocalizationManager.LANGUAGES[languageDropdown.value]);
        }

        public void OnMasterVolumeChanged()
        {
            PlayerPrefs.SetFloat("MasterVolume", masterSlider.value);
            AudioManager.Instance.SetMasterVolume(masterSlider.value);
        }

        public void OnMusicVolumeChanged()
        {
            PlayerPrefs.SetFloat("MusicVolume", musicSlider.value);
            AudioManager.Instance.SetMusicVolume(musicSlider.value);
        }

        public void OnSFXVolumeChanged()
        {
            PlayerPrefs.SetFloat("SFXVolume", sfxSlider.value);
            AudioManager.Instance.SetSFXVolume(sfxSlider.value);
        }

        public void Update()
        {
            // Cancel is ignored while a key is being rebound, so that key press goes to the
            // rebinding instead of closing the panel.
            if (InteractionManager.Instance.UIInteractionPermitted && !InteractionManager.Instance.IsBlocked(gameObject) && !rebindingMenu.Rebinding && RebindableInput.GetKeyDown("Cancel"))
            {
                GetComponent<FadingUI>().FadeOut();

                if (reopenOnCancel != null)
                {
                    // When set, that panel fades back in as this one fades out.
                    reopenOnCancel.FadeIn();
                }
            }
        }
    }
}
