using System;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// What the users of a shared room show each other. The laser starts off and the voice on;
    /// hands, bodies and faces are shown (nothing here changes them).
    /// </summary>
    public class CollaborationService : ICollaborationService
    {
        public event EventHandler<bool> OnLaserEnabled;
        public event EventHandler<bool> OnVoiceEnabled;
        public event EventHandler<bool> OnHandsEnabled;
        public event EventHandler<bool> OnBodyEnabled;
        public event EventHandler<bool> OnFacesEnabled;

        public bool LaserEnabled { get; private set; }

        public bool VoiceEnabled { get; private set; } = true;

        public bool HandsEnabled => true;

        public bool BodyEnabled => true;

        public bool FacesEnabled => true;

        public void OnLaser(bool enabled)
        {
            LaserEnabled = enabled;
            OnLaserEnabled?.Invoke(this, enabled);
        }

        public void OnVoice(bool enabled)
        {
            VoiceEnabled = enabled;
            OnVoiceEnabled?.Invoke(this, enabled);
        }
    }
}
