/*
 * An empty marker component with no fields or behaviour of its own.
 */
using ExposeProperty;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.Map
{
    public class WalkableGround : MonoBehaviour
    {
    }
}
