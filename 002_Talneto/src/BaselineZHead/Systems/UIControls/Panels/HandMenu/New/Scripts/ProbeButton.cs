/*
 * Toggle button bound to the probe service's ProbeEnabled flag. A click inverts the flag, while
 * the toggle is set from the OnProbeEnabled event and re-synced in OnEnable. The event
 * subscription runs from Awake to OnDestroy, after the base class's own setup.
 */
using Talneto.BaselineZ.Systems.Probe;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public class ProbeButton : ShowOnProjectModelButton
    {
        private IProbeService m_probeService;

        [Zenject.Inject]
        private void Construct(IProbeService probeService)
        {
            m_probeService = probeService;
        }

        protected override void Awake()
        {
            base.Awake();
            m_probeService.OnProbeEnabled += OnProbeEnabled;
        }

        private void OnEnable()
        {
            OnProbeEnabled(m_probeService.ProbeEnabled);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_probeService.OnProbeEnabled -= OnProbeEnabled;
        }

        private void OnProbeEnabled(bool isOn)
        {
            m_toggleButtonHelper.SetToggle(isOn);
        }

        protected override void OnToggleClick()
        {
            // The toggle visual is not changed here; it follows OnProbeEnabled.
            m_probeService.ProbeEnabled = !m_probeService.ProbeEnabled;
        }
    }
}
