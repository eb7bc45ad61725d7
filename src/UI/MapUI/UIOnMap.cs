/*
 * Common base type for the map overlay components; it adds no members.
 */
using UnityEngine;

namespace Jalmeria.UI.MapUI
{
    public abstract class UIOnMap : MonoBehaviour
    {

    }
}
