/*
 * Rebuilds the list of save previews each time the panel is enabled, newest save first, and closes
 * the panel on the Cancel key. SetData empties the list container and copies the dictionary into
 * an array. It sorts the array by descending dateTime and creates one preview per entry, passing
 * the entry's info and its key as the file name.
 */
using System.Collections.Generic;
using Jalmeria.Save;
using UnityEngine;

namespace Jalmeria.UI.SaveLoad
{
    public class SaveListPanel : MonoBehaviour
    {
        public SavedGamePreview saveGamePreviewPrefab;
        public GameObject previewList;
        public FadingUI reopenOnCancel;

        void OnEnable()
        {
            SetData(SaveController.GetSaveInfos());
        }

        public void SetData(Dictionary<string, SaveInfo> saveInfos)
        {
            // Old previews are removed first so repeated enables don't duplicate entries.
            Utility.RemoveAllChildren(previewList);

            //Sort by datetime desc
            KeyValuePair<string, SaveInfo>[] sortedSaveInfos = new KeyValuePair<string, SaveInfo>[saveInfos.Count];
            int i = 0;
            foreach (KeyValuePair<string, SaveInfo> kvp in saveInfos)
            {
                sortedSaveInfos[i] = kvp;
                i++;
            }
            // Bubble sort: passes repeat until a pass makes no swap, and equal times are never
            // swapped. E.g. times 1,3,2 become 3,2,1 in the first pass, and a second pass with no
            // swap ends the loop. An empty array skips the inner loop and ends at once.
            bool sorted = false;
            while (!sorted)
            {
                sorted = true;
                for (i = 0; i < sortedSaveInfos.Length - 1; i++)
                {
                    if (sortedSaveInfos[i].Value.dateTime < sortedSaveInfos[i + 1].Value.dateTime)
                    {
                        KeyValuePair<string, SaveInfo> tmpKvp = sortedSaveInfos[i];
                        sortedSaveInfos[i] = sortedSaveInfos[i + 1];
                        sortedSaveInfos[i + 1] = tmpKvp;
                        sorted = false;
                    }
                }
            }

            foreach (KeyValuePair<string, SaveInfo> kvp in sortedSaveInfos)
            {
                SavedGamePreview saveGamePreview = Instantiate(saveGamePreviewPrefab, previewList.transform, false);
                saveGamePreview.SetInfo(kvp.Value, kvp.Key);
            }
        }

        void Update()
        {
            // Cancel is handled only when UI interaction is permitted and this panel isn't
            // blocked.
            if (InteractionManager.Instance.UIInteractionPermitted && !InteractionManager.Instance.IsBlocked(gameObject))
            {
                if (RebindableInput.GetKeyDown("Cancel"))
                {
                    GetComponent<FadingUI>().FadeOut();
                    // Optional; when unset, cancelling only closes this panel.
                    if (reopenOnCancel != null)
                        reopenOnCancel.FadeIn();
                }
            }
        }
    }
}
