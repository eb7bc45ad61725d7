/*
 * An empty exposable component that items reference as their group.
 */
using UnityEngine;

namespace Jalmeria.Item
{
    public class ItemGroup : ExposeProperty.ExposableMonobehaviour {
    }
}
