using System;
using Talneto.BaselineZ.Platform.Unity.Selection;

namespace Talneto.BaselineZ.Platform.Systems.ContextMenus
{
    /// <summary>
    /// Passes requests to open a context menu on an object to whoever builds the menus.
    /// </summary>
    public class ContextMenuRequestService : IContextMenuRequestService
    {
        public event Action<Selectable, ContextMenuType, Action<ContextMenuBase>> OnOpenMenuRequested;

        public void RequestMenu(Selectable selectable, ContextMenuType contextMenuType, Action<ContextMenuBase> callback)
        {
            OnOpenMenuRequested?.Invoke(selectable, contextMenuType, callback);
        }
    }
}
