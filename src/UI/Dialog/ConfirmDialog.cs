/*
 * Yes/no dialog. Open stores the message key and both callbacks, fades the dialog in and starts
 * listening for the Confirm and Cancel keys. Either answer stops the listening and runs its
 * callback if one is set.
 */
using Jalmeria.Localization;
using Jalmeria.UI;
using Jalmeria.UI.Craft;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Dialog
{
    public class ConfirmDialog : MonoBehaviour
    {
        public LocalizedUIText messageText;

        private AnswerCallback confirmCallback;
        private AnswerCallback cancelCallback;
        private bool listenForKeyboard;

        public delegate void AnswerCallback();

        public void Open(string messageKey, AnswerCallback confirmCallback, AnswerCallback cancelCallback)
        {
            messageText.Key = messageKey;
            this.confirmCallback = confirmCallback;
            this.cancelCallback = cancelCallback;

            GetComponent<FadingUI>().FadeIn();
            listenForKeyboard=true;
        }

        /// <summary>
        /// Answers given through the buttons do not fade the dialog here. Only the keyboard path in
        /// Update also calls FadeOut.
        /// </summary>
        public void OnConfirm()
        {
            listenForKeyboard = false;
            if (confirmCallback != null)
            {
                confirmCallback();
            }
        }

        public void OnCancel()
        {
            listenForKeyboard = false;
            if (cancelCallback != null)
            {
                cancelCallback();
            }
        }

        void Update()
        {
            // Confirm is checked before Cancel, so a frame with both keys pressed counts as a
            // confirm.
            if (listenForKeyboard && RebindableInput.GetKeyDown("Confirm"))
            {
                OnConfirm();
                GetComponent<FadingUI>().FadeOut();
            }
            else if (listenForKeyboard && RebindableInput.GetKeyDown("Cancel"))
            {
                OnCancel();
                GetComponent<FadingUI>().FadeOut();
            }
        }
    }
}
