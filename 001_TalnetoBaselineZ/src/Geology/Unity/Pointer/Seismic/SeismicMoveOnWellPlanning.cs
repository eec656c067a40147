using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Pointer.Seismic
{
    /// <summary>
    /// Lets the user move a seismic slice while planning; a slice being moved takes no picks.
    /// </summary>
    public class SeismicMoveOnWellPlanning : MonoBehaviour
    {
        public bool IsMovingSeismic { get; set; }
    }
}
