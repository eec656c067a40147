using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Geology.MRTK.Tools
{
    /// <summary>
    /// One row of the well core table.
    /// </summary>
    public class WellCoreTableItemBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Makes a row from a prefab.
        /// </summary>
        public class Factory : PlaceholderFactory<Object, GameObject, Collider, ScrollingCollectionSizeCalculator, WellCoreTableItemBehaviour>
        {
        }
    }
}
