using System;
using UnityEngine;

namespace Talneto.BaselineZ.Systems.Probe
{
    /// <summary>
    /// Whether the probe, which reads the model's values where the pointer rests, is on.
    /// </summary>
    public interface IProbeService
    {
        event Action<bool> OnProbeEnabled;

        bool ProbeEnabled { get; set; }

        /// <summary>
        /// Where the probe reads, in world space.
        /// </summary>
        Vector3 PointerProbePosition { get; set; }

        /// <summary>
        /// Where the probing pointer's ray starts, in world space.
        /// </summary>
        Vector3 PointerStartPoint { get; set; }
    }
}
