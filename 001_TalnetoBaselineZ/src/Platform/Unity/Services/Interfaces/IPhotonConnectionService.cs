using System.Threading.Tasks;
using Photon.Realtime;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// The connection to the shared rooms' server.
    /// </summary>
    public interface IPhotonConnectionService
    {
        Task<bool> EnsureConnectedToLobby();

        Task<RoomInfo> GetRoomInfo(string projectId);
    }
}
