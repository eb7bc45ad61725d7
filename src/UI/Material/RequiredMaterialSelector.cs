/*
 * Builds one row of RequiredMaterialFrame instances from a list of candidate materials, placing
 * separator objects between them, and tracks which frame is selected. The selected frame's button
 * is disabled as the selection marker, and the previous one is re-enabled. Listeners on
 * SelectionChangeListeners are called only when the selection actually changes.
 */
using Jalmeria.Item.Material;
using Jalmeria.Recipe;
using System.Collections.Generic;
using UnityEngine;

namespace Jalmeria.UI.Material
{
    public class RequiredMaterialSelector : MonoBehaviour
    {
        public RequiredMaterialFrame requiredMaterialFramePrefab;
        public GameObject requiredMaterialSeparatorPrefab;
        public SelectionChange SelectionChangeListeners;
        public int index;

        private RequiredMaterialFrame selectedFrame;

        /// <summary>
        /// Appends frames under this transform without clearing existing children, and keeps a
        /// frame that was already selected. Otherwise it picks the first frame with sufficient
        /// quantity, or failing that the first frame child found, inactive ones included. Example:
        /// with held quantities 1, 6 and 9 and 5 required, the second frame is selected.
        /// </summary>
        public void SetData(List<AvailableItemInfo> itemInfoList, int requiredQuantity, bool interactable = true, MaterialEssence chosenEssence = null)
        {
            for (int i = 0; i < itemInfoList.Count; i++)
            {
                if (i > 0)
                {
                    Instantiate(requiredMaterialSeparatorPrefab, transform, false);
                }

                RequiredMaterialFrame newMaterialFrame = Instantiate(requiredMaterialFramePrefab, transform, false);
                // A frame gets the selected look when chosenEssence matches the essence of its
                // material.
                newMaterialFrame.SetData(itemInfoList[i], requiredQuantity, interactable, (chosenEssence != null && (chosenEssence == itemInfoList[i].item.GetComponent<global::Jalmeria.Item.Material.Material>().essence)));

                if (selectedFrame == null && newMaterialFrame.IsQuantitySufficient())
                {
                    selectedFrame = newMaterialFrame;
                }
            }

            if (selectedFrame == null)
            {
                selectedFrame = GetComponentInChildren<RequiredMaterialFrame>(true);
            }

            SetSelectedFrame(selectedFrame);
        }

        public void SetSelectedFrame(RequiredMaterialFrame frame)
        {
            // Computed before the fields change. Re-selecting the same frame still resets its
            // button but calls no listener.
            bool selectionChanged = selectedFrame != frame;

            if (selectedFrame != null)
            {
                selectedFrame.button.interactable = true;
            }

            selectedFrame = frame;

            if (selectedFrame != null)
            {
                selectedFrame.button.interactable = false;
            }

            if (selectionChanged && SelectionChangeListeners != null)
            {
                SelectionChangeListeners(this);
            }
        }

        public RequiredMaterialFrame GetSelectedFrame()
        {
            return selectedFrame;
        }

        public delegate void SelectionChange(RequiredMaterialSelector selector);
    }
}
