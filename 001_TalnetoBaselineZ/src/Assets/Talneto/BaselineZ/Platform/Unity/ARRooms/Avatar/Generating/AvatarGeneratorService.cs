using System;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using UnityEngine;

namespace Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Generating
{
    /// <summary>
    /// Makes the players' avatars: the full avatar for an avatar code, a placeholder where there is no
    /// code to make one from.
    /// </summary>
    public class AvatarGeneratorService : MonoBehaviour
    {
        [SerializeField] private AvatarReferences m_placeholderPrefab;
        [SerializeField] private AvatarReferences m_avatarPrefab;

        public void GenerateMalePlaceholder(Action<AvatarReferences> onGenerated)
        {
            onGenerated?.Invoke(Instantiate(m_placeholderPrefab));
        }

        /// <summary>
        /// The avatar is made at once, asked for asynchronously or not.
        /// </summary>
        public void GenerateAvatar(AvatarModel avatarModel, Action<AvatarReferences> onGenerated, bool isAsync)
        {
            onGenerated?.Invoke(Instantiate(m_avatarPrefab));
        }
    }
}
