namespace Talneto.BaselineZPlatform.Systems.ContextMenus
{
    /// <summary>
    /// A view model that a context menu can be opened on.
    /// </summary>
    public interface IContextMenuTarget
    {
    }
}
