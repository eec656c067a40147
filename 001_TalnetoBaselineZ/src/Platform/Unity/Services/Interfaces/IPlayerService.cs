using System;
using Talneto.BaselineZ.Platform.Unity.Networking;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// The players of the shared room: the user's own, made on entering, and the others' as they join
    /// and leave.
    /// </summary>
    public interface IPlayerService
    {
        event Action<PlayerModel> NetworkedPlayerJoined;

        event Action<PlayerModel> NetworkedPlayerLeft;

        void CreateOwnedPlayer(Action<GameObject> onPlayerCreated = null);

        void InitNetworkPlayer(PhotonUser player, string name, PlayerModel playerModel, bool ownAvatar);

        void RemoveNetworkedPlayer(PlayerModel playerModel);
    }
}
