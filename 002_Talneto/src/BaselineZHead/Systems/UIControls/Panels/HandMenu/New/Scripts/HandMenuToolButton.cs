/*
 * Generic hand menu toggle for one tool type T, built on ShowOnProjectModelButton. After the base
 * Awake it subscribes to the tool service's ToolChanged event and mirrors the state only for
 * events about T. A click asks the service to set T to the opposite of the current toggle, and the
 * visual then follows the resulting event.
 */
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Zenject;
using Talneto.BaselineZPlatform.Systems.Tools;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public class HandMenuToolButton<T> : ShowOnProjectModelButton where  T : ToolBase
    {
        #region Properties
        
        private IToolService m_toolService;
        #endregion

        #region Construct

        [Inject]
        private void Construct(IToolService toolService)
        {
            m_toolService = toolService;
        }

        #endregion

        #region Monobehaviour implementation
        
        protected override void Awake()
        {
            // The base Awake runs first, then this subscribes; OnDestroy likewise calls the base
            // before unsubscribing.
            base.Awake();
            m_toolService.ToolChanged += OnToolChanged;
        } 
        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_toolService.ToolChanged -= OnToolChanged;
        }
        #endregion

        private void OnToolChanged(object sender, ToolEventArgs e)
        {
            // Events for other tool types are ignored.
            if (e.ToolToActivate == typeof(T))
            {
                m_toggleButtonHelper.SetToggle(e.State);
            }
        }

        protected override void OnToggleClick()
        {
            // Only a request. The toggle updates when ToolChanged reports T's new state.
            m_toolService.ToggleTool<T>(!m_toggleButtonHelper.IsToggledOn);
        }
    }
}
