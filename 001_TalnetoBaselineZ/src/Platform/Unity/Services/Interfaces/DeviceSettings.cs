using System.Collections.Generic;
using Talneto.BaselineZPlatform.Platform.Platform.Unity.Systems.UI_System.Misc_Components;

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

        /// <summary>
        /// The shape of the aura the menus sit on, as a UIAuraShapeOption.
        /// </summary>
        public DeviceSetting<int> UIAuraShape { get; } = new DeviceSetting<int>((int)UIAuraShapeOption.Cylinder);

        /// <summary>
        /// Metres from the aura's centre to its menus.
        /// </summary>
        public DeviceSetting<float> UIAuraCylinderRadius { get; } = new DeviceSetting<float>(1.25f);

        public DeviceSetting<float> UIAuraCubeLength { get; } = new DeviceSetting<float>(2f);

        public DeviceSetting<float> UIAuraCubeWidth { get; } = new DeviceSetting<float>(2f);

        /// <summary>
        /// The chosen controller type, by its id in the input settings.
        /// </summary>
        public DeviceSetting<int> ControllerTypeSetting { get; } = new DeviceSetting<int>();

        /// <summary>
        /// Metres between the eyes of the stereo view.
        /// </summary>
        public DeviceSetting<float> EyeDistance { get; } = new DeviceSetting<float>(0.064f);

        /// <summary>
        /// Whether a projection room shows its view in stereo.
        /// </summary>
        public DeviceSetting<bool> StereoMode { get; } = new DeviceSetting<bool>();

        public DeviceSetting<bool> PointerSmoothingEnabledSetting { get; } = new DeviceSetting<bool>(true);

        /// <summary>
        /// Seconds the pointer takes to follow its input while smoothing is on.
        /// </summary>
        public DeviceSetting<float> PointerSmoothingSetting { get; } = new DeviceSetting<float>(0.2f);

        /// <summary>
        /// Where the user has moved the menus, by menu id.
        /// </summary>
        public DeviceSetting<List<MenuPosition>> MenuPositions { get; } = new DeviceSetting<List<MenuPosition>>(new List<MenuPosition>());
    }
}
