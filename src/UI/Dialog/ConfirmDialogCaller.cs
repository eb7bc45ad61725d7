/*
 * Callback contract through which a confirm dialog tells its caller about confirm or cancel.
 */
using UnityEngine;

namespace Jalmeria.UI.Dialog
{
    public interface ConfirmDialogCaller
    {
        void Confirmed();
        void Canceled();
    }
}
