using System;

namespace Talneto.BaselineZHead.Systems.XR.Scripts
{
    /// <summary>
    /// The current viewing mode of the PC app.
    /// </summary>
    public interface IPCXRService
    {
        event Action<XRMode> XRModeChanged;

        XRMode ActiveXRMode { get; set; }
    }
}
