using System;

namespace Talneto.BaselineZ.Systems.Probe
{
    /// <summary>
    /// Whether the probe, which reads the model's values where the pointer rests, is on.
    /// </summary>
    public interface IProbeService
    {
        event Action<bool> OnProbeEnabled;

        bool ProbeEnabled { get; set; }
    }
}
