using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Settings
{
    /// <summary>
    /// What the main camera draws in a world that does not choose its own layers.
    /// </summary>
    public class CameraRenderSettings : ScriptableObject
    {
        /// <summary>
        /// The layers drawn; every layer unless set.
        /// </summary>
        public LayerMask Mask = -1;
    }
}
