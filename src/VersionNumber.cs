/*
 * Shows the game version in this object's Text using the localized "GameVersion" template. It
 * refreshes at Start and after each language change while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalmeria.Localization;
using Jalmeria.Save;

public class VersionNumber : MonoBehaviour
{
    // manage events
    private void OnEnable()
    {
        LocalizationManager.Instance.onLanguageChanged += UpdateText;
    }
    private void OnDisable()
    {
        LocalizationManager.Instance.onLanguageChanged -= UpdateText;
    }

    // Use this for initialization
    void Start ()
    {
        UpdateText();
	}

    private void UpdateText()
    {
        GetComponent<Text>().text = LocalizationManager.Instance.GetTranslation("GameVersion")
            .Replace("%gameVersion%", GlobalControl.Instance.gameVersion);
    }
}
