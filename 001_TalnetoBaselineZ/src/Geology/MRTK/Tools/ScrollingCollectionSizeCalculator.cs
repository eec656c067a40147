using UnityEngine;

namespace Talneto.BaselineZ.Geology.MRTK.Tools
{
    /// <summary>
    /// Sizes a scrolling collection of table rows.
    /// </summary>
    public class ScrollingCollectionSizeCalculator : MonoBehaviour
    {
    }
}
