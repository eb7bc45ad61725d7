/*
 * MonoBehaviour subclass that adds no members of its own.
 */
using UnityEngine;

namespace ExposeProperty
{
    public class ExposableMonobehaviour : MonoBehaviour
    {

    }
}
