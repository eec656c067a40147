/*
 * Passes true to SetColliders on frames where the local scale equals the scale at the previous
 * LateUpdate, and false on frames where it changed.
 */
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem
{
    public class TurnOffMeshColliderWhenScaling : MonoBehaviour
    {
        private Vector3 m_scaleLateUpdate;

        private IControl3DService m_control3DService;

        public void Start()
        {
            m_control3DService = ServiceContainer.Instance.GetService<IControl3DService>();
        }

        private void LateUpdate()
        {
            m_control3DService.SetColliders(transform, m_scaleLateUpdate == transform.localScale);
            // The stored scale starts at zero, so the first frame compares against zero.
            m_scaleLateUpdate = transform.localScale;
        }
    }
}
