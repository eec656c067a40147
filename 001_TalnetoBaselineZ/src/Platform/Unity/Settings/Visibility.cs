namespace Talneto.BaselineZ.Platform.Unity.Settings
{
    /// <summary>
    /// Whether an item is shown when its project opens or is reset.
    /// </summary>
    public enum Visibility
    {
        Visible,
        Hidden
    }
}
