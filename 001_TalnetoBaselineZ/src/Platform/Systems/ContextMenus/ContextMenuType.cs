namespace Talneto.BaselineZ.Platform.Systems.ContextMenus
{
    /// <summary>
    /// The kinds of object a context menu is made for.
    /// </summary>
    public enum ContextMenuType
    {
        Image,
        Video,
        PDF,
        Model3D,
        Core,
        GeoModelBasic,
        Grid3DModel
    }
}
