/*
 * Plays one audio source each time the setup service reports a selected step; the source is handed
 * in after construction through SetAudioSource.
 */
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service
{
    /// <summary>
    /// Plays the presentation's audio source each time a step is selected.
    /// </summary>
    public class PresentationAudioService : IPresentationAudioService
    {
        private AudioSource m_audioSource;

        public PresentationAudioService(IPresentationSetupService presentationService)
        {
            presentationService.StepSelected += OnStepSelected;
        }

        public void SetAudioSource(AudioSource audioSource)
        {
            m_audioSource = audioSource;
        }

        private void OnStepSelected(PresentationRoomState roomState)
        {
            // Steps selected before a source is set, or after null is set, play nothing.
            if (m_audioSource != null)
            {
                m_audioSource.Play();
            }
        }
    }
}
