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
            var parentScale = transform.parent != null ? transform.parent.lossyScale : Vector3.one;
            transform.localScale = new Vector3(m_worldScale.x / parentScale.x, m_worldScale.y / parentScale.y, m_worldScale.z / parentScale.z);
        }
    }
}
