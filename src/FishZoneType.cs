/*
 * Holds a single ItemOnMap reference, fishedItem, as a scene component with no behavior.
 */
using Jalmeria.Map;
using UnityEngine;

public class FishZoneType : MonoBehaviour
{
    public ItemOnMap fishedItem;
}
