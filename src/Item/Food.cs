/*
 * An empty MonoBehaviour that declares no fields or methods.
 */
using UnityEngine;

namespace Jalmeria.Item
{
    public class Food : MonoBehaviour
    {
    }
}
