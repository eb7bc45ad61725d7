/*
 * Holds one saved field as its name and boxed value, set back by name when loading.
 */
using System;

namespace Jalmeria.Save {
  [Serializable]
  public class FieldData {
    public String name;
    public Object value;
  }
}
