using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Configurations
{
    /// <summary>
    /// How geology items are loaded: the prefabs of a core's label and of a group of labels.
    /// </summary>
    public class GeologyLoadConfiguration : ScriptableObject
    {
        public GameObject WellCoreLabelPrefab;

        public GameObject WellCoreLabelCollectionPrefab;
    }
}
