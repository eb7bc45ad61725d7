/*
 * A serializable dictionary from int keys to string values.
 */
using System;

namespace Jalmeria.Save {
  [Serializable]
  public class IdentifierList : SerializableDictionary<int, string> { }
}
