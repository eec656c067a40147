/*
 * Stores tuning values as a ScriptableObject asset so they can be set in the Unity inspector:
 * movement radius, a height offset, and the menu radius, range, camera-height deviation and snap
 * angles.
 */
using NaughtyAttributes;

using UnityEngine;

namespace Talneto.BaselineZ.Platform.Platform.Unity.Settings
{
    public class UIAuraSettings : ScriptableObject
    {
        [Header("Movement")]
        public float MovementRadius;


        [Header("HeightOffset HoloLens")] public float Offset;

        [Header("Menu positioning")]
        public float MenuRadius = 1.25f;

        public float MenuRange = 0.9f;

        [InfoBox("The distance a menu can be below or above the camera.")]
        public float MenuMaxCameraHeightDeviation = 1.5f;

        public float EnableSnapAngle = 1.5f;

        public float DisableSnapAngle = 2f;
    }
}
