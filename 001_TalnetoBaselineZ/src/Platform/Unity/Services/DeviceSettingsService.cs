/*
 * Keeps the device settings in PlayerPrefs as one JSON string. The constructor loads the string
 * into Settings, and SerializeSettings writes it back. ResetPlayer only raises PlayerReset.
 */
using System;
using Newtonsoft.Json;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// The settings kept on this device: read at the start, written when asked.
    /// </summary>
    public class DeviceSettingsService : IDeviceSettingsService
    {
        private const string SettingsKey = "DeviceSettings";

        public DeviceSettingsService()
        {
            var json = PlayerPrefs.GetString(SettingsKey, null);
            if (!string.IsNullOrEmpty(json))
            {
                // The property initializer has already made Settings before this body runs.
                // Populating that object, not replacing it, keeps the defaults of any setting
                // missing from the stored JSON.
                JsonConvert.PopulateObject(json, Settings, BaselineZJsonSettings.CreateDefaultSettings());
            }
        }

        public DeviceSettings Settings { get; } = new DeviceSettings();

        public event Action PlayerReset;

        public void ResetPlayer()
        {
            PlayerReset?.Invoke();
        }

        public void SerializeSettings()
        {
            PlayerPrefs.SetString(SettingsKey, JsonConvert.SerializeObject(Settings, BaselineZJsonSettings.CreateDefaultSettings()));
        }
    }
}
