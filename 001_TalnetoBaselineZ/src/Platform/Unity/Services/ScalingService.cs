using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Shows the project at a size that fits the room: the model is centred on the middle of the
    /// project's bounds and its largest side is shown ModelSize metres long.
    /// </summary>
    public class ScalingService : IScalingService
    {
        public const float ModelSize = 1f;

        private Vector3 m_origin = Vector3.zero;
        private float m_scale = 1f;

        public Vector3 GetLocation(Vector3 projectLocation)
        {
            return (projectLocation - m_origin) * m_scale;
        }

        public Vector3 GetProjectLocation(Vector3 location)
        {
            return location / m_scale + m_origin;
        }

        public void FitToBounds(Bounds projectBounds)
        {
            var size = projectBounds.size;
            var largest = Mathf.Max(size.x, Mathf.Max(size.y, size.z));
            m_origin = projectBounds.center;
            m_scale = largest > 0f ? ModelSize / largest : 1f;
        }
    }
}
