/*
 * Empty marker component. ManageConstraints levels dry cells that carry it, and requires water
 * cells that carry it to share one surface altitude.
 */
using UnityEngine;

namespace Jalmeria.Building.Constraint
{
    public class ReferenceAltitudeConstraint : MonoBehaviour
    {
    }
}
