using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Runtime.Scripts.UIControl
{
    public static class RectTransformExtensions
    {
        /// <summary>
        /// Turns the element to the angle about its forward axis, keeping its other angles.
        /// </summary>
        public static void SetRotationZ(this RectTransform rectTransform, float angle)
        {
            var angles = rectTransform.localEulerAngles;
            rectTransform.localEulerAngles = new Vector3(angles.x, angles.y, angle);
        }
    }
}
