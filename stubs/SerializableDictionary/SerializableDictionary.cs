// Replacement for the SerializableDictionary helper (SerializableDictionary<TKey, TValue>): a
// dictionary that a serializable field can hold; the engine stand-in copies its entries when the
// object holding it is instantiated.
using System;
using System.Collections.Generic;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
