using System;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Networking
{
    /// <summary>
    /// Follows the lobby's list of shared rooms and, on entering a room, creates the user's player
    /// there; room is null while there is no such object.
    /// </summary>
    public class PhotonRoom : MonoBehaviourPunCallbacks
    {
        public static PhotonRoom room;

        public event Action OnRoomInfoUpdated;

        /// <summary>
        /// The rooms of the last lobby update, or null before the first.
        /// </summary>
        public List<RoomInfo> lastRoomInfo;

        public PhotonSyncService PhotonSyncService;

        private IPlayerService m_playerService;

        [Inject]
        private void Construct(IPlayerService playerService)
        {
            m_playerService = playerService;
        }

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

        public override void OnJoinedRoom()
        {
            m_playerService.CreateOwnedPlayer();
        }
    }
}
