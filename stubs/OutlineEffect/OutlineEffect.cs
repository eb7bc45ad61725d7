// Stand-in for the outline image effect (OutlineEffect.OutlineEffect): the camera component that
// draws the outlines; draws nothing.
using UnityEngine;

namespace OutlineEffect
{
    public class OutlineEffect : MonoBehaviour
    {
    }
}
