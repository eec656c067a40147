using System;
using System.Threading.Tasks;
using Photon.Realtime;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// The connection to the shared rooms' server.
    /// </summary>
    public interface IPhotonConnectionService
    {
        event Action OnJoinedRoom;

        event Action OnLeaveRoom;

        bool InPhotonRoom { get; }

        Task<bool> EnsureConnectedToLobby();

        Task<RoomInfo> GetRoomInfo(string projectId);
    }
}
