using System;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZPlatform.Systems.Colocation
{
    /// <summary>
    /// Colocation, on while the device's setting says so; the saved anchor's id is kept on the device
    /// too, for the next start.
    /// </summary>
    public class ColocationService : IColocationService
    {
        private readonly IDeviceSettingsService m_deviceSettings;

        public event Action<bool> BeforeColocationActiveChanged;
        public event Action<bool> ColocationActiveChanged;
        public event Action<bool> AfterColocationActiveChanged;
        public event Action ColocationJoinRequested;
        public event Action<AlignmentInfo> ColocationAlignmentUpdated;

        public ColocationService(IDeviceSettingsService deviceSettings)
        {
            m_deviceSettings = deviceSettings;
            m_deviceSettings.Settings.ColocationActive.ValueChanged += OnColocationActiveChanged;
        }

        public bool IsColocationActive => m_deviceSettings.Settings.ColocationActive.Value;

        public Guid SavedSpatialAnchorID => m_deviceSettings.Settings.SavedSpatialAnchorID.Value;

        /// <summary>
        /// With no session to join and no saved anchor to share, the colocation menu asks the user
        /// to look again or to place a new anchor.
        /// </summary>
        public void StartHosting()
        {
            ColocationJoinRequested?.Invoke();
        }

        public void SaveSpatialAnchorID(Guid id)
        {
            m_deviceSettings.Settings.SavedSpatialAnchorID.Value = id;
            m_deviceSettings.SerializeSettings();
        }

        public void UpdateAlignment(AlignmentInfo alignment)
        {
            ColocationAlignmentUpdated?.Invoke(alignment);
        }

        private void OnColocationActiveChanged(bool isActive)
        {
            BeforeColocationActiveChanged?.Invoke(!isActive);
            ColocationActiveChanged?.Invoke(isActive);
            AfterColocationActiveChanged?.Invoke(isActive);
        }
    }
}
