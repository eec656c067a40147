using System;
using Talneto.BaselineZ.Platform.Systems.ContextMenus;
using Talneto.BaselineZ.Platform.Unity.Selection;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// Builds the context menus of the headset app.
    /// </summary>
    public interface IContextMenuHeadService
    {
        void OpenMenu(Selectable selectable, ContextMenuType contextMenuType, Action<ContextMenuBase> callback);
    }
}
