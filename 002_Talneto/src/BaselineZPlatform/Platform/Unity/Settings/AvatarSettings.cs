using Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Generating;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Platform.Unity.Settings
{
    /// <summary>
    /// The players' avatars: the networked player prefab's name and the avatar generator.
    /// </summary>
    public class AvatarSettings : ScriptableObject
    {
        public string PhotonUserPrefabLocation = "PhotonPrefabs/PhotonUser";

        public AvatarGeneratorService AvatarGeneratorPrefab;
    }
}
