using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Generating;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Platform.Unity.Settings
{
    /// <summary>
    /// The players' avatars: the networked player prefab's name, the avatar generator and where the
    /// avatar's hands sit from the tracked hands.
    /// </summary>
    public class AvatarSettings : ScriptableObject
    {
        public string PhotonUserPrefabLocation = "PhotonPrefabs/PhotonUser";

        public AvatarGeneratorService AvatarGeneratorPrefab;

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
