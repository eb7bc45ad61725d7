/*
 * The contents of a save's .data file: the turn number and the saved map entities, villagers and
 * dead villagers.
 */
using System;

namespace Jalmeria.Save {
  [Serializable]
  public class SaveData {
    public int turnNumber;

    public GameObjectData[] mapEntities;
    public GameObjectData[] villagers;
    public GameObjectData[] deadVillagers;
  }
}
