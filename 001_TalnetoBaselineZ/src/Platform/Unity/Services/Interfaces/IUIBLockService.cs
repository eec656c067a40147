using System;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// One user at a time controls a shared UI element: the others see it not interactable until the
    /// lock is released.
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
