/*
 * Loads translation rows from the Localization asset into a key-to-strings dictionary on the first
 * lookup, and restores the saved language from PlayerPrefs at that moment. It answers lookups in
 * the current or a given language, falling back to English. Changing the language index notifies
 * subscribers through onLanguageChanged, which is how UI texts refresh. A static instance field,
 * set in the constructor, gives other code a shared access point.
 */
namespace Jalmeria.Localization
{
    using ExposeProperty;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class LocalizationManager : ExposableMonobehaviour
    {
        /// <summary>
        /// Order matters: each translation array built in BuildDictionary is indexed by these
        /// positions, so En is column 0 and Fr is column 1.
        /// </summary>
        public static readonly string[] LANGUAGES = new string[]
        {
            "En", //0
            "Fr", //1
        };

        private static LocalizationManager instance;

        public Localization localization;
        [SerializeField, HideInInspector]
        private int currentLanguageIndex;
        private Dictionary<string, string[]> translations;
        public OnLanguageChanged onLanguageChanged;

        public LocalizationManager()
        {
            instance = this;
        }

        public static LocalizationManager Instance
        {
            get { return instance; }
        }

        private Dictionary<string, string[]> Translations
        {
            get
            {
                // The dictionary is built lazily on first access, so localization must be assigned
                // before any lookup. The stored index is clamped into 0..LANGUAGES.Length-1, so -1
                // becomes 0 and anything above 1 becomes 1. Setting it here can fire
                // onLanguageChanged in the middle of a lookup.
                if (translations == null)
                {
                    BuildDictionary();
                    CurrentLanguageIndex = Mathf.Max(0, Mathf.Min(LANGUAGES.Length - 1, Utility.IndexOf(LANGUAGES, PlayerPrefs.GetString("Language"))));
                }
                return translations;
            }
        }

        private void BuildDictionary()
        {
            translations = new Dictionary<string, string[]>();
            // Each row becomes one array in LANGUAGES order; a repeated key is logged and the
            // first row is kept.
            foreach (LocalizationData data in localization.dataArray)
            {
                string[] currentTranslations = new string[]
                {
                    data.En,
                    data.Fr,
                };
                string[] tmp;
                if (translations.TryGetValue(data.Key, out tmp))
                {
                    Debug.LogError("Duplicate Localization Key : " + data.Key);
                }
                else
                {
                    translations.Add(data.Key, currentTranslations);
                }
            }
        }

        public delegate void OnLanguageChanged();

        [ExposeProperty]
        public string CurrentLanguage
        {
            get { return LANGUAGES[currentLanguageIndex]; }
            set { CurrentLanguageIndex = Utility.IndexOf(LANGUAGES, value); }
        }

        public int CurrentLanguageIndex
        {
            get { return currentLanguageIndex; }
            set
            {
                // An index of -1 falls back to 0, English; setting the index it already has
                // notifies nobody.
                if (value == -1)
                    value = 0;
                if (value != currentLanguageIndex)
                {
                    currentLanguageIndex = value;
                    if (onLanguageChanged != null)
                    {
                        try
                        {
                            // Handlers are called one by one, skipping static ones (null Target)
                            // and those whose target prints as "null". The first handler that
                            // throws ends the loop, so the rest are not called, and the error is
                            // only logged.
                            Delegate[] delegateList = onLanguageChanged.GetInvocationList();
                            foreach (Delegate del in delegateList)
                            {
                                if (del.Target != null && del.Target.ToString() != "null")
                                    del.DynamicInvoke();
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.Log("Exception setting LocalizationManager.CurrentLanguageIndex : " + e);
                        }
                    }
                }
            }
        }

        public string GetTranslation(string key, TranslationCateg? categ = null)
        {
            return GetTranslation(key, currentLanguageIndex, categ);
        }

        public string GetTranslation(string key, int langIndex, TranslationCateg? categ = null)
        {
            // With a category, the lookup key gets the category name as a prefix; see GetKey.
            if (categ.HasValue)
                key = GetKey(key, categ.Value);
            string[] currentTranslations;
            if (Translations.TryGetValue(key, out currentTranslations))
            {
                // A null or empty entry for the language falls back to column 0, English. An
                // unknown key yields "<?key?>", so missing rows show up in the UI.
                if (currentTranslations[langIndex] != null && currentTranslations[langIndex].Length > 0)
                    return currentTranslations[langIndex];
                return currentTranslations[0];
            }
            return "<?" + key + "?>";
        }

        public string GetKey(string key, TranslationCateg categ)
        {
            // Example: key "Axe" with category Item gives "ItemAxe".
            return categ.ToString() + key;
        }

        public List<string> GetLanguageNames()
        {
            List<string> names = new List<string>();
            for (int i = 0; i < LANGUAGES.Length; i++)
            {
                // Each language's own name, read from the "LanguageName" row in that language's
                // column.
                names.Add(GetTranslation("LanguageName", i));
            }
            return names;
        }

        void Update()
        {
            // Both the press and the release of the binding toggle the language; any index other
            // than 0 goes to 0.
            if (RebindableInput.GetKeyDown("SwitchLanguage") || RebindableInput.GetKeyUp("SwitchLanguage"))
            {
                // Switch to the other language
                CurrentLanguageIndex = CurrentLanguageIndex == 0 ? 1 : 0;
            }
        }

        /// <summary>
        /// GetKey uses these member names as key prefixes, so renaming a member changes the keys it
        /// looks up.
        /// </summary>
        public enum TranslationCateg
        {
            Item,
            ItemDesc,
            ItemGroup,
            Skill,
            Villager,
            MapEntity,
            MapEntityDesc,
            MatCateg,
            BuildingGroup,
            ConstProcPart,
            ConstProcDescription,
            ConstProcProcess,
            StormType,
            GameMode,
            GameDifficulty,
            PlantGroup,
            PlantRecipeName,
            PlantRecipeDesc,
            Key,
        }
    }
}
