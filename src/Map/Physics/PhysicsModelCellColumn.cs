/*
 * Serializable wrapper that holds an array of PhysicsModelCell values as one column.
 */
using UnityEngine;

namespace Jalmeria.Map.Physics
{
    [System.Serializable]
    public struct PhysicsModelCellColumn
    {
        public PhysicsModelCell[] cells;
    }
}
