/*
 * Message-only dialog that fades in on Open and fades out when Confirm or Cancel is pressed.
 */
using Jalmeria.Localization;
using Jalmeria.UI;
using Jalmeria.UI.Craft;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Dialog
{
    public class InfoDialog : MonoBehaviour
    {
        public LocalizedUIText messageText;

        public void Open(string messageKey)
        {
            messageText.Key = messageKey;

            GetComponent<FadingUI>().FadeIn();
        }

        void Update()
        {
            // Update runs only while the object is active, which FadingUI limits to being shown or
            // still fading out.
            if (RebindableInput.GetKeyDown("Confirm") || RebindableInput.GetKeyDown("Cancel"))
            {
                GetComponent<FadingUI>().FadeOut();
            }
        }
    }
}
