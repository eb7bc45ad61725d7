/*
 * Shows a localized error message above the stack trace text. It fades in on Open and fades out on
 * OnClose.
 */
using Jalmeria.Localization;
using Jalmeria.UI;
using Jalmeria.UI.Craft;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Dialog
{
    public class ErrorDialog : MonoBehaviour
    {
        public LocalizedUIText messageText;
        public Text stackTraceText;

        public void Open(string messageKey, string stackTrace)
        {
            messageText.Key = messageKey;
            // The trace is shown exactly as given, without translation.
            stackTraceText.text = stackTrace;

            GetComponent<FadingUI>().FadeIn();
        }

        public void OnSendReport()
        {

        }

        public void OnClose()
        {
            GetComponent<FadingUI>().FadeOut();
        }
    }
}
