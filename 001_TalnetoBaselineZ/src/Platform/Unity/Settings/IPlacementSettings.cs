namespace Talneto.BaselineZ.Platform.Unity.Settings
{
    /// <summary>
    /// Where the shared 3D space is placed on each kind of device.
    /// </summary>
    public interface IPlacementSettings
    {
        PlacementConfiguration GetPlacementConfiguration();
    }
}
