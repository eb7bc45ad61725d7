/*
 * The contents of a save's .info file, read to list saves and to pick the scene index to load.
 */
using System;

namespace Jalmeria.Save {
  [Serializable]
  public class SaveInfo {
    public string saveName;
    public int sceneIndex;

    public GameConstants.GameMode gameMode;
    public string mapName;
    public int turn;
    public GameConstants.GameDifficulty gameDifficulty;
    public DateTime dateTime;
    public int playtime;

    public string gameVersion;
  }
}
