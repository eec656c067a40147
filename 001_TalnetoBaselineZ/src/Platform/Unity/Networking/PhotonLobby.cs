using System;
using Photon.Pun;
using Photon.Realtime;
using Talneto.BaselineZ.Platform.Unity.Services;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Networking
{
    /// <summary>
    /// Tells when the lobby connection comes and goes and when the room is left. A connection lost
    /// while in a room is made again, and the room rejoined, by the connection service.
    /// </summary>
    public class PhotonLobby : MonoBehaviourPunCallbacks, INetworkLobbyCallbacks
    {
        public event Action LobbyConnected;
        public event Action<DisconnectCause> LobbyDisconnected;
        public event Action OnLeaveRoom;

        private PhotonConnectionService m_connectionService;

        public bool IsConnected => PhotonNetwork.IsConnected;

        [Inject]
        private void Construct(PhotonConnectionService connectionService)
        {
            m_connectionService = connectionService;
        }

        public override void OnJoinedLobby()
        {
            LobbyConnected?.Invoke();
        }

        public override void OnLeftRoom()
        {
            OnLeaveRoom?.Invoke();
        }

        /// <summary>
        /// Only a disconnect the app did not ask for is reconnected; the service refuses unless the
        /// user was in a room.
        /// </summary>
        public override void OnDisconnected(DisconnectCause cause)
        {
            LobbyDisconnected?.Invoke(cause);
            if (cause != DisconnectCause.DisconnectByClientLogic)
            {
                m_connectionService.ReconnectToLastKnownRoomWithCountdown();
            }
        }
    }
}
