/*
 * Exposes the scene's confirm, error and info dialogs through a static Instance set in Awake. The
 * last DialogManager to wake replaces any earlier one, and Instance is null before any has woken.
 */
using Jalmeria.UI.Craft;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalmeria.UI.Dialog
{
    public class DialogManager : MonoBehaviour
    {
        private static DialogManager instance;

        public ConfirmDialog confirmDialog;
        public ErrorDialog errorDialog;
        public InfoDialog infoDialog;

        public static DialogManager Instance
        {
            get
            {
                return instance;
            }
        }

        void Awake()
        {
            instance = this;
        }
    }
}
