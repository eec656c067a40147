using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service
{
    /// <summary>
    /// The sound of the presentation.
    /// </summary>
    public interface IPresentationAudioService
    {
        void SetAudioSource(AudioSource audioSource);
    }
}
