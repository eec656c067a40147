using System;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// The settings kept on this device.
    /// </summary>
    public interface IDeviceSettingsService
    {
        DeviceSettings Settings { get; }

        /// <summary>
        /// The user asks to put the player back where it started.
        /// </summary>
        event Action PlayerReset;

        /// <summary>
        /// Keeps the settings on the device for the next start.
        /// </summary>
        void SerializeSettings();
    }
}
