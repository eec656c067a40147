/*
 * Two session-only toggles, one for the collaboration laser and one for voice. Both use the
 * collaboration service and toggle helper provided by ShowOnSessionButton. Each sets its toggle
 * from the service's current flag in SafeAwake and forwards the inverse of the toggle on click. It
 * then updates the visual only from the service's enabled event, so the service remains the owner
 * of the state. SafeOnDestroy removes the event subscription.
 */
using Talneto.BaselineZ.Platform.Collaboration;
using Talneto.BaselineZPlatform.Platform.Unity.MainMenu;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public class HandMenuLaserToggle : ShowOnSessionButton
    {
        protected override void SafeAwake()
        {
            m_collaborationService.OnLaserEnabled += OnLaserEnabled;
            m_toggleButtonHelper.SetToggle(m_collaborationService.LaserEnabled);
        }

        protected override void SafeOnDestroy()
        {
            m_collaborationService.OnLaserEnabled -= OnLaserEnabled;
        }
        
        protected override void OnToggleClick()
        {
            // Asks the service for the opposite of the current toggle; the visual changes when
            // OnLaserEnabled fires.
            m_collaborationService.OnLaser(!m_toggleButtonHelper.IsToggledOn);
        }
     
        /// <summary>
        /// Applies whatever state the service reports, including changes not started by this
        /// button.
        /// </summary>
        private void OnLaserEnabled(object sender, bool isEnabled)
        {
            m_toggleButtonHelper.SetToggle(isEnabled);
        }
    }

    public class HandMenuMicrophoneToggle : ShowOnSessionButton
    {
        protected override void SafeAwake()
        {
            m_collaborationService.OnVoiceEnabled += OnVoiceEnabled;
            m_toggleButtonHelper.SetToggle(m_collaborationService.VoiceEnabled);
        }

        protected override void SafeOnDestroy()
        {
            m_collaborationService.OnVoiceEnabled -= OnVoiceEnabled;
        }
        
        protected override void OnToggleClick()
        {
            // Same pattern as the laser toggle: request the inverse, and wait for OnVoiceEnabled
            // to update the visual.
            m_collaborationService.OnVoice(!m_toggleButtonHelper.IsToggledOn);
        }

        private void OnVoiceEnabled(object sender, bool isEnabled)
        {
            m_toggleButtonHelper.SetToggle(isEnabled);
        }
    }
}
