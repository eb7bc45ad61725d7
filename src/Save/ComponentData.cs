using System;
using System.Collections.Generic;

namespace Jalmeria.Save {
  [Serializable]
  public class ComponentData {
    // The type's assembly qualified name: .NET's BinaryFormatter does not write a System.Type.
    public String componentType;
    /// <summary>
    /// Holds only FieldToSave fields; GetComponentData drops components that have none.
    /// </summary>
    public List<FieldData> fieldDatas;

    public ComponentData() {
      this.fieldDatas = new List<FieldData>();
    }
  }
}
