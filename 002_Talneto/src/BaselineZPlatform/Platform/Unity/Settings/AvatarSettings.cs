using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Platform.Unity.Settings
{
    /// <summary>
    /// Settings of the users' avatars.
    /// </summary>
    public class AvatarSettings : ScriptableObject
    {
        [SerializeField] private List<AvatarHandTrackingOffsetSettings> m_handTrackingOffsets = new List<AvatarHandTrackingOffsetSettings>();

        /// <summary>
        /// How far the avatar's hands sit from the tracked hands on the platform; none where the
        /// settings name no offset for it.
        /// </summary>
        public AvatarHandTrackingOffsetSettings GetAvatarHandTrackingOffsetSettings(ApplicationType applicationType)
        {
            return m_handTrackingOffsets.FirstOrDefault(o => o.ApplicationType == applicationType) ?? new AvatarHandTrackingOffsetSettings();
        }
    }
}
