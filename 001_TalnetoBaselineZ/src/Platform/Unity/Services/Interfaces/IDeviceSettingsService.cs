namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// The settings kept on this device.
    /// </summary>
    public interface IDeviceSettingsService
    {
        DeviceSettings Settings { get; }

        /// <summary>
        /// Keeps the settings on the device for the next start.
        /// </summary>
        void SerializeSettings();
    }
}
