/*
 * Shows one saved game in the save/load list and offers load, overwrite and delete actions for it.
 * SetInfo stores the save's info and file name and fills the texts from localized templates. The
 * texts are rebuilt when the language changes while the preview is enabled. Overwrite and delete
 * always ask for confirmation first. Load asks only when the save's game version differs from the
 * running one.
 */
using System;
using Jalmeria.Localization;
using Jalmeria.Save;
using Jalmeria.UI.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.SaveLoad
{
    public class SavedGamePreview : MonoBehaviour
    {
        private const string LEVEL_NAME_KEY = "SavePreviewLevelName";
        private const string GAME_INFO_KEY = "SavePreviewGameInfo";
        private const string DATETIME_KEY = "SavePreviewDatetime";

        public Image previewImage;
        public Text saveNameText;
        public Text levelNameText;
        public Text gameInfoText;
        public Text datetimeText;

        /// <summary>
        /// Both are set by SetInfo, and the action methods rely on it having been called.
        /// </summary>
        SaveInfo saveInfo;
        string fileName;

        private void OnEnable()
        {
            // Subscribed only while enabled and removed in OnDisable, so disabled previews are not
            // refreshed.
            LocalizationManager.Instance.onLanguageChanged += UpdateTexts;
        }

        private void OnDisable()
        {
            LocalizationManager.Instance.onLanguageChanged -= UpdateTexts;
        }

        public void SetInfo(SaveInfo saveInfo, string fileName)
        {
            this.saveInfo = saveInfo;
            this.fileName = fileName;
            UpdateTexts();
        }

        private void UpdateTexts()
        {
            // Guards a language change that arrives before SetInfo has run.
            if (saveInfo != null)
            {
                saveNameText.text = saveInfo.saveName;
                levelNameText.text = LocalizationManager.Instance.GetTranslation(LEVEL_NAME_KEY)
                        .Replace("%mode%", LocalizationManager.Instance.GetTranslation(saveInfo.gameMode.ToString(), LocalizationManager.TranslationCateg.GameMode))
                        .Replace("%mapName%", saveInfo.mapName);
                gameInfoText.text = LocalizationManager.Instance.GetTranslation(GAME_INFO_KEY)
                    .Replace("%turn%", (saveInfo.turn + 1).ToString())
                    .Replace("%difficulty%", LocalizationManager.Instance.GetTranslation(saveInfo.gameDifficulty.ToString(), LocalizationManager.TranslationCateg.GameDifficulty));
                datetimeText.text = LocalizationManager.Instance.GetTranslation(DATETIME_KEY)
                    .Replace("%D%", saveInfo.dateTime.Day.ToString().PadLeft(2, '0'))
                    .Replace("%M%", saveInfo.dateTime.Month.ToString().PadLeft(2, '0'))
                    .Replace("%Y%", saveInfo.dateTime.Year.ToString())
                    .Replace("%H%", saveInfo.dateTime.Hour.ToString().PadLeft(2, '0'))
                    .Replace("%m%", saveInfo.dateTime.Minute.ToString().PadLeft(2, '0'))
                    .Replace("%playTime%", saveInfo.playtime.ToString());
            }
        }

        public void LoadGame()
        {
            if (!saveInfo.gameVersion.Equals(GlobalControl.Instance.gameVersion))
            {
                // Loading then runs only through the dialog's accept callback; null is passed as
                // the other callback.
                DialogManager.Instance.confirmDialog.Open("DifferentGameVersionWarning", DoLoadGame, null);
            }
            else
            {
                DoLoadGame();
            }
        }

        void DoLoadGame()
        {
            SaveController.LoadGame(fileName);
        }

        public void SaveGame()
        {
            DialogManager.Instance.confirmDialog.Open("ConfirmOverwriteSaveFile", DoSaveGame, null);
        }

        void DoSaveGame()
        {
            SaveController.SaveGame(fileName, saveInfo.saveName);
            // Closes the enclosing save list after writing, through the same parent chain as a new
            // save.
            GetComponentInParent<SaveListPanel>().GetComponentInParent<FadingUI>().FadeOut();
        }

        public void OnDeleteButtonClicked()
        {
            DialogManager.Instance.confirmDialog.Open("ConfirmDeleteSaveFile", DeleteFile, null);
        }

        void DeleteFile()
        {
            SaveController.DeleteSaveFiles(fileName);
            // Removes only this preview, so the list drops the deleted save without being rebuilt.
            Destroy(gameObject);
        }
    }
}
