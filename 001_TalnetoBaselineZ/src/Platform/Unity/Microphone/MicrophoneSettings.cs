using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Microphone
{
    /// <summary>
    /// Microphone options per device.
    /// </summary>
    public class MicrophoneSettings : ScriptableObject
    {
        public bool forceHololensVolume;
    }
}
