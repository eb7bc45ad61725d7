/*
 * Describes one saved game object: its save id, name, prefab id, saved component fields and,
 * optionally, saved children.
 */
using System;
using System.Collections.Generic;

namespace Jalmeria.Save {
  [Serializable]
  public class GameObjectData {
    public int id;
    public String name;
    public String prefabId;
    public List<ComponentData> componentDatas;
    public GameObjectData[] children;

    public GameObjectData() {
      this.componentDatas = new List<ComponentData>();
    }
  }
}
