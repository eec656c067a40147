using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Settings
{
    /// <summary>
    /// Prefabs that services create at run time.
    /// </summary>
    public class AssetReferencesScriptable : ScriptableObject
    {
        public GameObject InformationPointTimelinePrefab;
    }
}
