/*
 * Toggle for the measurement display tool of the ray-tip tools service. The button is lit only
 * while the current display tool is Measurement. The service's OnDisplayToolChanged event switches
 * the toggle off for any other tool. A click switches the service's Tool between Measurement and
 * None.
 */
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Services;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public class MeasurementToolButton : ShowOnProjectModelButton
    {
        #region Properties
        
        private IRayTipToolsService m_rayTipService;
        #endregion

        #region Construct

        [Inject]
        private void Construct(IRayTipToolsService rayTipToolsService)
        {
            m_rayTipService = rayTipToolsService;
        }

        #endregion

        #region Monobehaviour implementation
        
        protected override void Awake()
        {
            base.Awake();
            m_rayTipService.OnDisplayToolChanged += OnDisplayToolChanged;
        } 
        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_rayTipService.OnDisplayToolChanged -= OnDisplayToolChanged;

        }
        #endregion

        private void OnDisplayToolChanged(object sender, DisplayToolEventArgs e)
        {
            // Any DisplayTool other than Measurement, including None, shows the toggle as off.
            m_toggleButtonHelper.SetToggle(e.DisplayTool == DisplayTool.Measurement );
        }

        protected override void OnToggleClick()
        {
            // The current tool decides the next one, not the toggle. Measurement becomes None, and
            // any other tool, None included, becomes Measurement.
            m_rayTipService.Tool = m_rayTipService.Tool == DisplayTool.Measurement ? DisplayTool.None : DisplayTool.Measurement;
        }
    }
}
