/*
 * Serializable settings for gathering translation keys: per category, the prefab folders to scan,
 * subfolder flags and hand-set keys, plus a component listing detected and entered UI keys.
 */
namespace Jalmeria.Localization
{
    using UnityEngine;

    [System.Serializable]
    public class LocalizedData
    {
        public LocalizationManager.TranslationCateg translationCateg;
        public string[] prefabFolderPaths;
        public bool searchSubfoldersOnly;
        public bool excludeSubfolders;
        public string[] manuallySetKeys;
    }

    public class LocalizedDataList : MonoBehaviour
    {
        public RebindableData rebindableManagerPrefab;
        public LocalizedData[] datas;
        public string[] autoDetectedUIKeys;
        public string[] manuallyEnteredUIKeys;
    }
}
