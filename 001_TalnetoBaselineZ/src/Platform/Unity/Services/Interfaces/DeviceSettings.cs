namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// The settings kept on this device.
    /// </summary>
    public class DeviceSettings
    {
        /// <summary>
        /// Keeps the shared rooms on this device only.
        /// </summary>
        public DeviceSetting<bool> ForcePhotonOfflineMode { get; } = new DeviceSetting<bool>();
    }
}
