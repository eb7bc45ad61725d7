/*
 * Per-graphic upper bound that FadingUI applies to the fade targets of the graphic it sits on.
 */
using UnityEngine;

public class FadingUIMaxAlpha : MonoBehaviour
{
    public float maxAlpha;
}
