/*
 * Keeps a toggle button in sync with the on/off state of WellCoreTableTool, and enables its main
 * menu button only when the open project contains core data. In Awake it registers with the
 * project load/close events service, subscribes to button clicks and to the tool service's
 * ToolChanged event, sets the toggle from the current tool state, and then runs the core check
 * once. A click asks the tool service for the opposite state. The visual change comes back through
 * ToolChanged. OnDestroy removes the same registration and subscriptions.
 */
using System;
using Talneto.BaselineZ.Geology.MRTK.Tools;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public class CoreTableToolToggle : MonoBehaviour, IProjectLoadHandler, IProjectHandler, IProjectCloseHandler
    {
        #region Editor fields
        
        [SerializeField] protected Talneto.BaselineZPlatform.Platform.Unity.MainMenu.MainMenuButton m_mainMenuButton;
        [SerializeField] protected ToggleButtonHelper m_toggleButtonHelper;
        
        #endregion Editor fields

        #region Member fields

        private IProjectLoadAndCloseEventsService m_projectLoadAndCloseEventsService;
        private IRepositoryItemExistCheckerService m_repositoryItemExistCheckerService;
        private IToolService m_toolService;

        /// <summary>
        /// Index reported to the load/close events service with this handler. It is 0 for both load
        /// and close here, while HandMenuSaveButton reports 1000 for close.
        /// </summary>
        public int ProjectLoadCallbackIndex => 0;
        public int ProjectCloseCallbackIndex => 0;
        #endregion  Member fields

        #region Construct

        [Inject]
        private void Construct(IProjectLoadAndCloseEventsService projectLoadAndCloseEventsService, IRepositoryItemExistCheckerService repositoryItemExistCheckerService,
            IToolService toolService)
        {
            m_projectLoadAndCloseEventsService = projectLoadAndCloseEventsService;
            m_repositoryItemExistCheckerService = repositoryItemExistCheckerService;
            m_toolService = toolService;
        }

        #endregion Construct

        #region Monobehaviour function
        
        /// <summary>
        /// OnProjectLoad is called directly at the end, so the menu button gets a state at startup
        /// and not only on a later load event.
        /// </summary>
        void Awake() {
            m_projectLoadAndCloseEventsService.Register(this);
            m_toggleButtonHelper.OnClick += OnToggleClicked;
            m_toolService.ToolChanged += OnToolToggled;
            m_toggleButtonHelper.SetToggle(m_toolService.GetToolState(typeof(WellCoreTableTool)));
            OnProjectLoad();
        }
        
        private void OnDestroy()
        {
            m_projectLoadAndCloseEventsService.UnRegister(this);
            m_toggleButtonHelper.OnClick -= OnToggleClicked;
            m_toolService.ToolChanged -= OnToolToggled;
        }

        private void OnToolToggled(object sender, ToolEventArgs e)
        { 
            // ToolChanged fires for every tool. Events whose ToolToActivate is another type are
            // ignored, so only the core table tool drives this toggle.
            if (e.ToolToActivate == typeof(WellCoreTableTool))
            {
                m_toggleButtonHelper.SetToggle(e.State);
            }
        }
        
        private void OnToggleClicked()
        {
            // Only the request is sent here. The toggle visual changes later, when the tool
            // service raises ToolChanged and OnToolToggled applies e.State.
            m_toolService.ToggleTool<WellCoreTableTool>(!m_toggleButtonHelper.IsToggledOn);
        }

        #endregion Monobehaviour function
        
        #region IProjectLoadHandler  interface
        
        /// <summary>
        /// Awaits the repository check and enables the menu button only if core exists in the
        /// project. Because this is async void, Awake and the events service carry on before the
        /// result arrives.
        /// </summary>
        public async void OnProjectLoad()
        {
            m_mainMenuButton.ToggleButton(await m_repositoryItemExistCheckerService.CoreExistInProject());
        }

        public void OnProjectClose()
        {
            // On close the menu button is always disabled, whatever the last core check returned.
            m_mainMenuButton.ToggleButton(false);
        }
        
        #endregion IProjectLoadHandler  interface

    }
}
