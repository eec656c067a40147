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
        /// Raised when the player is to go back to the start.
        /// </summary>
        event Action PlayerReset;

        void ResetPlayer();

        /// <summary>
        /// Keeps the settings on the device for the next start.
        /// </summary>
        void SerializeSettings();
    }
}
