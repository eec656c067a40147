using System;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// What the users of a shared room show each other: the lasers, the voice, and the hands, bodies
    /// and faces of the avatars.
    /// </summary>
    public interface ICollaborationService
    {
        event EventHandler<bool> OnLaserEnabled;

        event EventHandler<bool> OnVoiceEnabled;

        event EventHandler<bool> OnHandsEnabled;

        event EventHandler<bool> OnBodyEnabled;

        event EventHandler<bool> OnFacesEnabled;

        bool LaserEnabled { get; }

        bool VoiceEnabled { get; }

        bool HandsEnabled { get; }

        bool BodyEnabled { get; }

        bool FacesEnabled { get; }

        void OnLaser(bool enabled);

        void OnVoice(bool enabled);
    }
}
