using System;
using Talneto.BaselineZ.Platform.Unity.Selection;

namespace Talneto.BaselineZ.Platform.Systems.ContextMenus
{
    /// <summary>
    /// Passes requests to open a context menu on an object to whoever builds the menus.
    /// </summary>
    public interface IContextMenuRequestService
    {
        event Action<Selectable, ContextMenuType, Action<ContextMenuBase>> OnOpenMenuRequested;

        /// <summary>
        /// Asks for a menu of the type on the object; the callback receives the menu once built.
        /// </summary>
        void RequestMenu(Selectable selectable, ContextMenuType contextMenuType, Action<ContextMenuBase> callback);
    }
}
