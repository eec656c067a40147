using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Settings
{
    /// <summary>
    /// Values that differ between devices.
    /// </summary>
    public class PlatformSpecificRuntimeVariableSettings : ScriptableObject
    {
        [Header("Controllers")]
        public bool HideInactiveControllers = true;

        /// <summary>
        /// Seconds without movement before a controller is hidden.
        /// </summary>
        public float InactiveControllerTimeout = 10f;

        /// <summary>
        /// Metres per second below which a controller counts as still.
        /// </summary>
        public float FrameMoveThreshold = 0.01f;
    }
}
