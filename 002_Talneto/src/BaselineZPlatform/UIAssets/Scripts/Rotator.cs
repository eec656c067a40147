using UnityEngine;

namespace Talneto.BaselineZPlatform.UIAssets.Scripts
{
    /// <summary>
    /// Spins its object about its forward axis while enabled, as a busy icon does.
    /// </summary>
    public class Rotator : MonoBehaviour
    {
        /// <summary>
        /// Degrees a second; negative turns clockwise.
        /// </summary>
        public float Speed = -360f;

        private void Update()
        {
            transform.Rotate(0f, 0f, Speed * Time.deltaTime);
        }
    }
}
