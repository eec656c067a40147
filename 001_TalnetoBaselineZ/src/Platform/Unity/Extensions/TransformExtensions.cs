using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Extensions
{
    /// <summary>
    /// Helpers for transforms.
    /// </summary>
    public static class TransformExtensions
    {
        /// <summary>
        /// The world position seen from above: (x, z).
        /// </summary>
        public static Vector2 HorizontalPosition(this Transform transform)
        {
            var position = transform.position;
            return new Vector2(position.x, position.z);
        }
    }
}
