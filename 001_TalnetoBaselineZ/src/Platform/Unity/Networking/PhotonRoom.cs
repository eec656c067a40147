using System;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;

namespace Talneto.BaselineZ.Platform.Unity.Networking
{
    /// <summary>
    /// Follows the lobby's list of shared rooms; room is null while there is no such object.
    /// </summary>
    public class PhotonRoom : MonoBehaviourPunCallbacks
    {
        public static PhotonRoom room;

        public event Action OnRoomInfoUpdated;

        /// <summary>
        /// The rooms of the last lobby update, or null before the first.
        /// </summary>
        public List<RoomInfo> lastRoomInfo;

        private void Awake()
        {
            room = this;
        }

        private void OnDestroy()
        {
            if (room == this)
            {
                room = null;
            }
        }

        public override void OnRoomListUpdate(List<RoomInfo> roomList)
        {
            lastRoomInfo = roomList;
            OnRoomInfoUpdated?.Invoke();
        }
    }
}
