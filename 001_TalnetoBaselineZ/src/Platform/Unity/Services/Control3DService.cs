/*
 * Switches every collider under a transform, including one on the root itself, on or off in one
 * pass.
 */
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// How the 3D model is controlled.
    /// </summary>
    public class Control3DService : IControl3DService
    {
        public void SetColliders(Transform root, bool enabled)
        {
            // Passing true also reaches colliders on inactive children, so they already hold the
            // new state when those objects are turned on.
            foreach (var collider in root.GetComponentsInChildren<Collider>(true))
            {
                collider.enabled = enabled;
            }
        }
    }
}
