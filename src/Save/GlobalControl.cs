using UnityEngine;

namespace Jalmeria.Save {

  // Persists throughout all the scenes and provides environment for saving and loading
  public class GlobalControl : MonoBehaviour {

    private static GlobalControl instance;

    // The current save file names and data will be set here during loading
    [System.NonSerialized]
    public SaveInfo saveInfo;
    [System.NonSerialized]
    public string saveFileName;

    public SavablePrefabDictionary prefabDictionary;
    public string gameVersion;

    public static GlobalControl Instance {
      get {
        return instance;
      }
    }

    void Awake() {
      // The first instance survives scene loads; later copies, for example from a reloaded scene,
      // are destroyed.
      if ( instance == null) {
        DontDestroyOnLoad(gameObject);
        instance = this; 
      } else if (instance != this) {
        Destroy(gameObject);
      }
    }
  }
}
