// Replacement for the rebindable-input library (RebindableKey): a named input and its key.
using System;
using UnityEngine;

[Serializable]
public class RebindableKey
{
    public string inputName;
    public KeyCode input;
}
