// Stand-in for the outline image effect (OutlineEffect.Outline): marks a renderer's object to be
// outlined in one of the effect's colours; keeps its values, draws nothing.
using UnityEngine;

namespace OutlineEffect
{
    public class Outline : MonoBehaviour
    {
        // Index of the effect's outline colour.
        public int color;
        // The effect that draws this outline.
        public OutlineEffect outlineEffect;
    }
}
