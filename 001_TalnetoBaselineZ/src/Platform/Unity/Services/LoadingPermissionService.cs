using System;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Tells when the room's state from the other users is ready to load.
    /// </summary>
    public class LoadingPermissionService : ILoadingPermissionService
    {
        public event Action OnPhotonRoomPropertiesForOtherUsersReady;
    }
}
