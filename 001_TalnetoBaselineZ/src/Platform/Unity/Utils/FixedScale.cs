using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Utils
{
    /// <summary>
    /// While enabled, keeps the object at the size in the world it had when enabled, whatever its
    /// parents' scale.
    /// </summary>
    public class FixedScale : MonoBehaviour
    {
        private Vector3 m_worldScale;

        private void OnEnable()
        {
            m_worldScale = transform.lossyScale;
        }

        private void LateUpdate()
        {
            var parent = transform.parent != null ? transform.parent.lossyScale : Vector3.one;
            transform.localScale = new Vector3(m_worldScale.x / parent.x, m_worldScale.y / parent.y, m_worldScale.z / parent.z);
        }
    }
}
