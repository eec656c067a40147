using System;
using System.Collections.Generic;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Settings
{
    /// <summary>
    /// Prefabs that services create at run time.
    /// </summary>
    public class AssetReferencesScriptable : ScriptableObject
    {
        public GameObject InformationPointTimelinePrefab;

        /// <summary>
        /// The pop-up of a well core.
        /// </summary>
        public GameObject PopUpWellCorePrefab;

        /// <summary>
        /// The object that shows a core photograph of each format on the pop-up.
        /// </summary>
        public List<WellCorePopUpAsset> PopUpWellCoreAssets = new List<WellCorePopUpAsset>();
    }

    [Serializable]
    public class WellCorePopUpAsset
    {
        public string WellCoreImageFormat;
        public GameObject PopUpWellCoreAsset;
    }
}
