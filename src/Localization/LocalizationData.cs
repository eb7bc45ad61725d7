namespace Jalmeria.Localization
{
    using System;
    using UnityEngine;

    /// <summary>
    /// One row of the translation asset: a key and its text in each language of
    /// LocalizationManager.LANGUAGES. An empty text falls back to En when it is read.
    /// </summary>
    [Serializable]
    public class LocalizationData
    {
        [SerializeField]
        private string key;
        [SerializeField]
        private string en;
        [SerializeField]
        private string fr;

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public string En
        {
            get { return en; }
            set { en = value; }
        }

        public string Fr
        {
            get { return fr; }
            set { fr = value; }
        }
    }
}
