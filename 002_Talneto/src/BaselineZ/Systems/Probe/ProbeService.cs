/*
 * Holds the probe's on state and pointer positions; only ProbeEnabled notifies, raising
 * OnProbeEnabled on every set, even an unchanged one.
 */
using System;
using UnityEngine;

namespace Talneto.BaselineZ.Systems.Probe
{
    public class ProbeService : IProbeService
    {
        private bool m_probeEnabled;

        public event Action<bool> OnProbeEnabled;

        public bool ProbeEnabled
        {
            get => m_probeEnabled;
            set
            {
                m_probeEnabled = value;
                OnProbeEnabled?.Invoke(value);
            }
        }

        public Vector3 PointerProbePosition { get; set; }

        public Vector3 PointerStartPoint { get; set; }
    }
}
