/*
 * Adds nothing to UIOnMapGraphics; it only gives building-site map UI graphics a type of their
 * own.
 */
using UnityEngine;

namespace Jalmeria.Map.Graphics
{
    public class BuildingSiteUIOnMapGraphics : UIOnMapGraphics
    {
    }
}
