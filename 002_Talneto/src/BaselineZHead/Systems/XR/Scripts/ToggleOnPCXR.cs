/*
 * Activates or deactivates its own GameObject from the PC XR service mode. The object is always
 * shown when the application type is PC; otherwise it shows only when the mode is in
 * m_showInXRMode. Awake subscribes first and then applies the current mode at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.XR.Scripts {
    public class ToggleOnPCXR : MonoBehaviour {
        [SerializeField] private List<XRMode> m_showInXRMode;
        
        private IPCXRService m_pcXRService;
        private ApplicationType m_applicationType;

        [Inject]
        private void Construct(IPCXRService pcXRService, ApplicationType applicationType) {
            this.m_pcXRService = pcXRService;
            m_applicationType = applicationType;
        }

        private void Awake() {
            m_pcXRService.XRModeChanged += OnXRModeChanged;

            OnXRModeChanged(m_pcXRService.ActiveXRMode);
        }

        private void OnDestroy() {
            m_pcXRService.XRModeChanged -= OnXRModeChanged;
        }

        private void OnXRModeChanged(XRMode xrMode) {
            // The subscription stays while the object is inactive, so a later mode change can
            // reactivate it; it is removed only in OnDestroy.
            gameObject.SetActive(m_applicationType == ApplicationType.PC || m_showInXRMode.Contains(xrMode));
        }
    }
}
