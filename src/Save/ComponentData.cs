using System;
using System.Collections.Generic;

namespace Jalmeria.Save {
  [Serializable]
  public class ComponentData {
    public Type componentType;
    public List<FieldData> fieldDatas;

    public ComponentData() {
      this.fieldDatas = new List<FieldData>();
    }
  }
}
