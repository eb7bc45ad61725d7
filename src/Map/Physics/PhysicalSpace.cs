/*
 * Serializable record that pairs a floor index with a FloorPartEnum value.
 */
using UnityEngine;

namespace Jalmeria.Map.Physics
{
    [System.Serializable]
    public struct PhysicalSpace
    {
        public int floor;
        public Physics.FloorPartEnum part;
    }
}
