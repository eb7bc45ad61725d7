/*
 * Serializable wrapper that holds one cell's array of PhysicalSpace entries.
 */
using UnityEngine;

namespace Jalmeria.Map.Physics
{
    [System.Serializable]
    public struct PhysicsModelCell
    {
        public PhysicalSpace[] physicalSpaces;
    }
}
