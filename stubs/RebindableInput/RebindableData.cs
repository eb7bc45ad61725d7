// Replacement for the rebindable-input library (RebindableData): the scene component holding the
// key bindings; loads the saved ones from PlayerPrefs when it wakes and saves them on SaveKeys.
using System.Collections.Generic;
using UnityEngine;

public class RebindableData : MonoBehaviour
{
    private const string PREFS_KEY = "RebindableKey.";

    private static RebindableData instance;

    // The bindings and their default keys, as set in the scene.
    [SerializeField]
    private List<RebindableKey> rebindableKeys = new List<RebindableKey>();
    [SerializeField]
    private List<RebindableAxis> rebindableAxes = new List<RebindableAxis>();

    public static RebindableData Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
        foreach (RebindableKey key in rebindableKeys)
        {
            if (PlayerPrefs.HasKey(PREFS_KEY + key.inputName))
            {
                key.input = (KeyCode)PlayerPrefs.GetInt(PREFS_KEY + key.inputName);
            }
        }
    }

    // The live list: changing a key's input rebinds it.
    public List<RebindableKey> GetCurrentKeys()
    {
        return rebindableKeys;
    }

    public List<RebindableAxis> GetCurrentAxes()
    {
        return rebindableAxes;
    }

    public void SaveKeys()
    {
        foreach (RebindableKey key in rebindableKeys)
        {
            PlayerPrefs.SetInt(PREFS_KEY + key.inputName, (int)key.input);
        }
        PlayerPrefs.Save();
    }
}
