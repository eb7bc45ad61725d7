/*
 * Per-cell setting that picks ground, water or reference altitude as its basis, plus an integer
 * delta.
 */
using UnityEngine;

namespace Jalmeria.Building.Constraint
{
    public class VertricalAlignmentConstraint : MonoBehaviour
    {
        public enum VerticalAlignment
        {
            Gound_Altitude,
            Water_Altitude,
            Reference_Altitude
        }

        public VerticalAlignment basedOn;
        public int delta;
    }
}
