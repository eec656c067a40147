using System;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Lets one user control a UI element while it is locked for the others.
    /// </summary>
    public interface IUIBLockService : IProjectCloseHandler
    {
        event Action<UIBlockConfiguration> UIBlockChanged;

        void BlockUIForOtherUsers(string id);

        void UnblockUIForOtherUsers(string id);

        bool IsThisUserControllingUI(string id);

        bool IsUIInteractable(string id);
    }
}
