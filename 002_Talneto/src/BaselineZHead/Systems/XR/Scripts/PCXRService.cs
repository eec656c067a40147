/*
 * Holds the current XR mode, starting at VR, and raises XRModeChanged on every assignment, even
 * when the value is unchanged.
 */
using System;
using UnityEngine.Events;

namespace Talneto.BaselineZHead.Systems.XR.Scripts {
    public class PCXRService : IPCXRService {
        public event Action<XRMode> XRModeChanged;
        
        private XRMode m_currentMode = XRMode.VR;
        
        public XRMode ActiveXRMode {
            get => m_currentMode;
            set {
                m_currentMode = value;
                XRModeChanged?.Invoke(value);
            }
        }
    }
}
