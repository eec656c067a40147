using Talneto.BaselineZ.Platform.Unity.Utils;
using UnityEngine;

namespace Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Face
{
    /// <summary>
    /// Lip sync of a remote player's face to its voice, which the SALSA package does; that package is
    /// not part of this build, so the face stays still.
    /// </summary>
    public static class SalsaSetup
    {
        public static void Setup(GameObject player, AudioSource audioSource, SkinnedMeshRenderer face)
        {
            DebugTools.LogWarning($"No lip sync for {player.name}: the SALSA package is not in this build.");
        }
    }
}
