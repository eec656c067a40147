using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Settings
{
    /// <summary>
    /// How long the connection steps may take, in seconds.
    /// </summary>
    public class PhotonNetworkSettings : ScriptableObject
    {
        public float JoinMasterServerTimeout = 10f;

        public float JoinRoomTimeout = 10f;

        public float LeaveRoomTimeout = 5f;

        public float PollRoomInfoTimeout = 3f;

        public float AutoReconnectCountdown = 5f;
    }
}
