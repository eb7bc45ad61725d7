/*
 * Singleton container for tooltips moved here. The rebindable "CleanTooltips" key deactivates each
 * child without moving it back to its own parent.
 */
using UnityEngine;

namespace Jalmeria.UI
{
    public class ToolTipLayer : MonoBehaviour
    {
        private static ToolTipLayer instance;
        /// <summary>
        /// Set in Awake, so it is null before that runs.
        /// </summary>
        public static ToolTipLayer Instance { get { return instance; } }

        private void Awake()
        {
            instance = this;
        }

        private void Update()
        {
            if (RebindableInput.GetKeyDown("CleanTooltips"))
                ClearLayer();
        }

        public void ClearLayer()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
