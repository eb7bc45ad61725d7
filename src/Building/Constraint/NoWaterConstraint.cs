/*
 * Empty marker component. ManageConstraints marks its cell invalid when the cell has any water.
 */
using UnityEngine;

namespace Jalmeria.Building.Constraint
{
    public class NoWaterConstraint : MonoBehaviour
    {
    }
}
