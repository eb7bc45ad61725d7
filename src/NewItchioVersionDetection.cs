using Jalmeria.Localization;
using Jalmeria.Save;
using Jalmeria.UI.Dialog;
using System.Collections;
using UnityEngine;

namespace Jalmeria
{
    /// <summary>
    /// The version announcement is on the first scene because the executable is on windows platform. If it would be detected on the second scene, it would detect the webgl version.
    /// </summary>
    public class NewItchioVersionDetection : MonoBehaviour
    {
        /// <summary>
        /// Matches the JSON field "latest" that comes back from the version query.
        /// </summary>
        private class VersionInfo
        {
            public string latest;
        }

        private const string GET_VERSION_BASE_URL = "https://itch.io/api/1/x/wharf/latest";
        private const string DOWNLOAD_URL = "https://game-downloads.example/download";

        /// <summary>
        /// Asks for the newest win32 build and offers the download page if its version differs from
        /// gameVersion.
        /// </summary>
        IEnumerator Start()
        {
            string completeURL = GET_VERSION_BASE_URL + "?game_id=YOUR_GAME_ID&channel_name=win32";
            using (WWW www = new WWW(completeURL))
            {
                yield return www;

                // A failed request (offline, or an error answer) or an answer without the version
                // offers nothing.
                if (!string.IsNullOrEmpty(www.error))
                {
                    yield break;
                }
                VersionInfo versionInfo = JsonUtility.FromJson<VersionInfo>(www.text);
                // Any difference counts as new, so an older remote version also opens the dialog.
                if (versionInfo.latest != null && !versionInfo.latest.Equals(GlobalControl.Instance.gameVersion))
                {
                    DialogManager.Instance.confirmDialog.Open("NewGameVersionAvailableOnItchio", OpenDownloadLink, null);
                }
            }
        }

        /// <summary>
        /// Opens the download page in the browser and then quits the game.
        /// </summary>
        void OpenDownloadLink()
        {
            Application.OpenURL(DOWNLOAD_URL);
            Application.Quit();
        }
    }
}
