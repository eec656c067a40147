using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.InputUtility
{
    /// <summary>
    /// Where the user points on a device without a hand pointer: along the camera's view.
    /// </summary>
    public static class InputHitProvider
    {
        /// <summary>
        /// The own avatar sits at the camera, so its pointer starts there.
        /// </summary>
        public static Transform GetAvatarPointerStart()
        {
            return Camera.main.transform;
        }

        /// <summary>
        /// The camera's ray to what it hits, or a metre along it.
        /// </summary>
        public static HitData GetCameraRayPointerHitPosition()
        {
            var camera = Camera.main.transform;
            if (Physics.Raycast(camera.position, camera.forward, out var hit))
            {
                return new HitData(hit.transform.gameObject, camera.position, hit.point);
            }

            return new HitData(null, camera.position, camera.position + camera.forward);
        }
    }
}
