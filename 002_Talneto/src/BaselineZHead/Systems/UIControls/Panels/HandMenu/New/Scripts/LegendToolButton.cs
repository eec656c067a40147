/*
 * Toggle for legend visibility through the legend service. Awake subscribes to OnLegendVisible
 * after the base setup and sets the toggle from the current LegendVisible value. A click writes
 * the inverse of the toggle to the service property, and the visual follows through the event.
 */
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public class LegendToolButton : ShowOnProjectModelButton
    {
        #region Properties
        
        private ILegendService m_legendService;
        #endregion

        #region Construct

        [Inject]
        private void Construct(ILegendService legendService)
        {
            m_legendService = legendService;
        }

        #endregion

        #region Monobehaviour implementation
        
        protected override void Awake()
        {
            base.Awake();
            m_legendService.OnLegendVisible += OnLegendVisible;
            // Sets the toggle from the current visibility, because the event only reports later
            // changes.
            OnLegendVisible(m_legendService.LegendVisible);
        } 
        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_legendService.OnLegendVisible -= OnLegendVisible;
        }
        #endregion

        private void OnLegendVisible(bool enabled)
        {
            m_toggleButtonHelper.SetToggle(enabled);
        }

        protected override void OnToggleClick()
        {
            // Writes the inverse of the toggle, not of LegendVisible; both normally agree because
            // the toggle mirrors the event.
            m_legendService.LegendVisible = !m_toggleButtonHelper.IsToggledOn;
        }
    }
}
