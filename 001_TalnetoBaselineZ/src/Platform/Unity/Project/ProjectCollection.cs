using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Project
{
    /// <summary>
    /// The object that holds the project's game objects; it remembers its starting pose so it can
    /// be put back.
    /// </summary>
    public class ProjectCollection : MonoBehaviour
    {
        #region Private members

        private Vector3 m_defaultPosition;
        private Quaternion m_defaultRotation = Quaternion.identity;
        private Vector3 m_defaultScale = Vector3.one;

        #endregion

        private void Awake()
        {
            m_defaultPosition = transform.position;
            m_defaultRotation = transform.rotation;
            m_defaultScale = transform.lossyScale;
        }

        /// <summary>
        /// Puts the chosen parts of the world pose back to where the collection started.
        /// </summary>
        public void ResetToDefaults(bool worldPosition, bool worldRotation, bool worldScale)
        {
            if (worldPosition)
            {
                transform.position = m_defaultPosition;
            }

            if (worldRotation)
            {
                transform.rotation = m_defaultRotation;
            }

            if (worldScale)
            {
                var parentScale = transform.parent != null ? transform.parent.lossyScale : Vector3.one;
                transform.localScale = new Vector3(m_defaultScale.x / parentScale.x, m_defaultScale.y / parentScale.y, m_defaultScale.z / parentScale.z);
            }
        }
    }
}
