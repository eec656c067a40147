using System;
using Photon.Realtime;

namespace Talneto.BaselineZ.Platform.Unity.Networking
{
    /// <summary>
    /// Tells when the connection to the lobby comes and goes and when the room is left.
    /// </summary>
    public interface INetworkLobbyCallbacks
    {
        event Action LobbyConnected;

        event Action<DisconnectCause> LobbyDisconnected;

        event Action OnLeaveRoom;
    }
}
