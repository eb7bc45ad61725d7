/*
 * Holds the building groups. GetBuildingGroup walks them in array order and returns the first
 * group whose name equals the argument, using a case-sensitive ordinal string comparison.
 */
using System;
using UnityEngine;

namespace Jalmeria.Building
{
    [Serializable]
    [DisallowMultipleComponent]
    public class BuildingList : MonoBehaviour
    {
        public BuildingGroup[] groups;

        public BuildingGroup GetBuildingGroup(string buildingGroupName)
        {
            foreach (BuildingGroup bg in groups)
            {
                if (bg.name.Equals(buildingGroupName))
                {
                    return bg;
                }
            }
            BuildingGroup? notFound = null;
            return notFound.Value;
        }
    }
}
