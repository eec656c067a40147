using System;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Settings
{
    /// <summary>
    /// Texts the app shows.
    /// </summary>
    public class DisplayStringSettings : ScriptableObject, IDisplayStringSettings
    {
        [SerializeField] private DisplayNames m_displayNames = new DisplayNames();

        public DisplayNames DisplayNames => m_displayNames;
    }

    /// <summary>
    /// The values a probe shows for what it calculates only once pinned.
    /// </summary>
    [Serializable]
    public class DisplayNames
    {
        public string PinToCalculate = "Pin to calculate";
        public string Calculating = "Calculating...";
    }
}
