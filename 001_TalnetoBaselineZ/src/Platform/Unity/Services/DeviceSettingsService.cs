using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// The settings kept on this device.
    /// </summary>
    public class DeviceSettingsService : IDeviceSettingsService
    {
        public DeviceSettings Settings { get; } = new DeviceSettings();
    }
}
