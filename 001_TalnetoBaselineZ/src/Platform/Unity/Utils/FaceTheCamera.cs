using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Utils
{
    /// <summary>
    /// Turns its object to the main camera each frame while enabled.
    /// </summary>
    public class FaceTheCamera : MonoBehaviour
    {
        private void LateUpdate()
        {
            transform.rotation = Quaternion.LookRotation(transform.position - Camera.main.transform.position);
        }
    }
}
