// Stand-in for the rebindable-input library (RebindableKey): a named input and the key bound to it.
using System;
using UnityEngine;

[Serializable]
public class RebindableKey
{
    public string inputName;
    public KeyCode input;
}
