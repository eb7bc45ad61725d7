/*
 * Abstract base for the graphics components of UI shown on the map; it declares no members of its
 * own.
 */
using UnityEngine;

namespace Jalmeria.Map.Graphics
{
    public abstract class UIOnMapGraphics : MonoBehaviour
    {
    }
}
