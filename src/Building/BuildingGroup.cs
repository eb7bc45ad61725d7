/*
 * Serializable named group with an icon and an array of Building entries.
 */
using UnityEngine;

namespace Jalmeria.Building
{
    [System.Serializable]
    public struct BuildingGroup
    {
        public string name;
        public Sprite icon;
        public Building[] buildings;
    }
}
