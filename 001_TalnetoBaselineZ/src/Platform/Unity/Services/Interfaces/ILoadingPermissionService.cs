using System;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Tells when the room's state from the other users is ready to load.
    /// </summary>
    public interface ILoadingPermissionService
    {
        event Action OnPhotonRoomPropertiesForOtherUsersReady;
    }
}
