namespace Talneto.BaselineZ.Platform.Unity.Settings
{
    /// <summary>
    /// Texts the app shows.
    /// </summary>
    public interface IDisplayStringSettings
    {
        DisplayNames DisplayNames { get; }
    }
}
