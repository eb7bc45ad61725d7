/*
 * Lists each rebindable key as a KeyPanel and captures a new key for one of them at a time.
 * SetRebinding marks a panel and starts listening. Update then waits for a key press, writes the
 * key into the matching entries of the key list obtained from RebindableData, and resets the
 * panel. Save asks RebindableData to persist the keys.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalmeria.UI.Options
{
    public class RebindingMenu : MonoBehaviour
    {
        public GameObject keyPanelList;
        public KeyPanel keyPanelPrefab;

        private List<RebindableKey> rebindKeys;
        private List<RebindableAxis> rebindAxes;
        private bool rebinding;
        private KeyPanel keyPanelToRebind;

        public bool Rebinding
        {
            get
            {
                return rebinding;
            }
        }

        private void Start()
        {
            rebindKeys = RebindableData.Instance.GetCurrentKeys();
            rebindAxes = RebindableData.Instance.GetCurrentAxes();
            CreateKeyPanelList();
        }

        private void Update()
        {
            if (rebinding && Input.anyKeyDown)
            {
                KeyCode keyPressed = FetchPressedKey();
                if (keyPressed == KeyCode.None)
                {
                    // Modifier keys are checked separately when the scan finds nothing. If several
                    // are down, the last check wins, so RightControl beats LeftAlt.
                    if (Input.GetKeyDown(KeyCode.LeftAlt))
                    {
                        keyPressed = KeyCode.LeftAlt;
                    }
                    if (Input.GetKeyDown(KeyCode.RightAlt))
                    {
                        keyPressed = KeyCode.RightAlt;
                    }
                    if (Input.GetKeyDown(KeyCode.LeftShift))
                    {
                        keyPressed = KeyCode.LeftShift;
                    }
                    if (Input.GetKeyDown(KeyCode.RightShift))
                    {
                        keyPressed = KeyCode.RightShift;
                    }
                    if (Input.GetKeyDown(KeyCode.LeftControl))
                    {
                        keyPressed = KeyCode.LeftControl;
                    }
                    if (Input.GetKeyDown(KeyCode.RightControl))
                    {
                        keyPressed = KeyCode.RightControl;
                    }
                }

                // Key names starting with Mouse are ignored and rebinding stays active, so a mouse
                // click does not become the binding.
                if (!keyPressed.ToString().StartsWith("Mouse"))
                {
                    // Every entry with the panel's input name receives the key, so duplicates stay
                    // in sync.
                    for (int i = 0; i < rebindKeys.Count; i++)
                    {
                        if (rebindKeys[i].inputName == keyPanelToRebind.InputCode)
                        {
                            rebindKeys[i].input = keyPressed;
                            keyPanelToRebind.buttonText.text = keyPressed.ToString();
                            keyPanelToRebind.Unselect();
                        }
                    }

                    keyPanelToRebind = null;
                    rebinding = false;
                }
            }
        }

        private void CreateKeyPanelList()
        {
            // Clears existing children first, so rebuilding does not duplicate rows.
            Utility.RemoveAllChildren(keyPanelList);

            for (int i = 0; i < rebindKeys.Count; i++)
            {
                KeyPanel keyPanelInstance = Instantiate(keyPanelPrefab, keyPanelList.transform, false);
                keyPanelInstance.rebindingMenu = this;
                keyPanelInstance.InputCode = rebindKeys[i].inputName;
                keyPanelInstance.buttonText.text = rebindKeys[i].input.ToString();
            }
        }

        private KeyCode FetchPressedKey()
        {
            // Scans codes 0 to 329, skipping 128 through 255, and returns the lowest code pressed
            // this frame.
            int keyCodesCount = 330;

            for (int i = 0; i < keyCodesCount; i++)
            {
                if (i < 128 || i > 255)
                {
                    KeyCode keyCode = (KeyCode)i;

                    if (Input.GetKeyDown(keyCode))
                    {
                        return keyCode;
                    }
                }
            }

            return KeyCode.None;
        }

        public void SetRebinding(KeyPanel keyPanel)
        {
            // Only one panel rebinds at a time; later requests are dropped until a key is
            // accepted.
            if (rebinding)
            {
                return;
            }

            keyPanelToRebind = keyPanel;
            rebinding = true;
            keyPanel.Select();
        }

        public void Save()
        {
            // Persistence is left to RebindableData.
            RebindableData.Instance.SaveKeys();
        }
    }
}
