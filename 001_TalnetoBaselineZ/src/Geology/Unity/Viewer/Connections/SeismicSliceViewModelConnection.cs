using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Viewer.Connections
{
    /// <summary>
    /// A slice of a seismic cube: which slice it is (inline, crossline or time) and its index in
    /// the cube.
    /// </summary>
    public class SeismicSliceViewModelConnection : MonoBehaviour
    {
        [SerializeField] private string m_sliceId;
        [SerializeField] private int m_sliceIndex;

        public string SliceId
        {
            get => m_sliceId;
            set => m_sliceId = value;
        }

        public int GetSliceIndex()
        {
            return m_sliceIndex;
        }
    }
}
