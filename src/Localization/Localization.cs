namespace Jalmeria.Localization
{
    using UnityEngine;

    /// <summary>
    /// The translation asset: one row per key, read by LocalizationManager to build its dictionary.
    /// </summary>
    public class Localization : ScriptableObject
    {
        public LocalizationData[] dataArray;
    }
}
