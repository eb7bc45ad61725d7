/*
 * Scene singleton whose children are the map overlays; Clear removes them all. Instance is
 * whichever object woke last.
 */
using Jalmeria.Building;
using UnityEngine;

namespace Jalmeria.UI.MapUI
{
    public class UIOnMapManager : MonoBehaviour
    {
        private static UIOnMapManager instance;
        public static UIOnMapManager Instance
        {
            get { return instance; }
        }

        private void Awake()
        {
            instance = this;
        }

        public void Clear()
        {
            Utility.RemoveAllChildren(transform);
        }
    }
}
