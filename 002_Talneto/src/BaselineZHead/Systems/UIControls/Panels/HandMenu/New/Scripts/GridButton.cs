/*
 * Binds a toggle button to the grid flag of the world transition service. SafeAwake subscribes to
 * the service's GridToggled event and to clicks, then sets the toggle from the current
 * IsGridActive value. A click flips IsGridActive on the service. The toggle visual follows only
 * through the GridToggled callback, so the service stays the single owner of the state.
 */
using Talneto.BaselineZ.HEAD.WorldTransition;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using Talneto.BaselineZPlatform.Platform.Unity.MainMenu;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public class GridButton : ShowOnApplicationType
    {
        #region Editor variables

        #pragma warning disable 649, 169

        [UnityEngine.SerializeField] private ToggleButtonHelper m_toggleButtonHelper;

        #pragma warning restore 649

        #endregion

        #region Member fields
        
        private IWorldTransitionService m_worldTransitionService;
        
        #endregion

        #region Constructor

        [Inject]
        private void Construct(IWorldTransitionService worldTransitionService)
        {
            m_worldTransitionService = worldTransitionService;
        }

        #endregion

        #region MonoBehaviour implementation
        
        protected override void SafeAwake()
        {
            m_worldTransitionService.GridToggled += OnGridToggled;
            m_toggleButtonHelper.OnClick += OnToggleClick;
            // Sets the toggle from the current flag, because GridToggled only reports later
            // changes.
            OnGridToggled(m_worldTransitionService.IsGridActive);
        }
        
        protected override void SafeOnDestroy()
        {
            m_worldTransitionService.GridToggled -= OnGridToggled;
            m_toggleButtonHelper.OnClick -= OnToggleClick;
        }
        
        private void OnToggleClick()
        {
            // The toggle is not set here. The visual updates when the service raises GridToggled
            // with the new value.
            m_worldTransitionService.IsGridActive = !m_worldTransitionService.IsGridActive;
        }
        
        private void OnGridToggled(bool isOn)
        {
            m_toggleButtonHelper.SetToggle(isOn);
        }
        
        #endregion
    }
}
