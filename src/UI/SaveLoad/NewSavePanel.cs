/*
 * Switches a new-save panel between an idle look and an active look where a save name is typed,
 * and creates a manual save from that name. OnEnable resets it to idle, which also clears the
 * input. Save ignores blank names, then fades out the enclosing save list.
 */
using Jalmeria.Save;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.SaveLoad
{
    public class NewSavePanel : MonoBehaviour
    {
        public GameObject[] idleStateObjects;
        public GameObject[] activeStateObjects;
        public InputField saveNameInput;

        /// <summary>
        /// Fetched from the same GameObject in Awake; SetState uses it, so the object must carry a
        /// Button.
        /// </summary>
        private Button button;

        private void Awake()
        {
            button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            SetState(false);
        }

        public void SetState(bool active)
        {
            foreach (GameObject go in idleStateObjects)
                go.SetActive(!active);
            foreach (GameObject go in activeStateObjects)
                go.SetActive(active);
            // The button is disabled while active, so clicking it cannot restart name entry.
            button.interactable = !active;

            if (active)
                saveNameInput.ActivateInputField();
            else
                saveNameInput.text = string.Empty;
        }

        public void Save()
        {
            if (Utility.ConsistsOfWhiteSpace(saveNameInput.text))
                return;
            SaveController.CreateNewSave(SaveController.SaveType.ManualSave, saveNameInput.text);
            // Needs a SaveListPanel ancestor with a FadingUI at or above it, or this line throws.
            GetComponentInParent<SaveListPanel>().GetComponentInParent<FadingUI>().FadeOut();
        }
    }
}
