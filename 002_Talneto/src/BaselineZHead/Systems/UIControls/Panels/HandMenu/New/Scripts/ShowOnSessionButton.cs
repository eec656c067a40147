/*
 * Base for hand-menu toggle buttons that are shown only during a Photon session. Awake wires the
 * click to OnToggleClick, tracks room joins and leaves, and sets the initial visibility before
 * calling the subclass's SafeAwake. OnDestroy undoes the same steps and then calls SafeOnDestroy.
 */
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Platform.Unity.MainMenu;
using Photon.Pun;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public abstract class ShowOnSessionButton : MonoBehaviour
    {
        [SerializeField]
        protected MainMenuButton m_mainMenuButton;
        [SerializeField]
        protected ToggleButtonHelper m_toggleButtonHelper;

        protected ICollaborationService m_collaborationService;
        private IPhotonConnectionService m_photonConnectionService;

        /// <summary>
        /// These are the subclass hooks, since this class's Awake and OnDestroy are private.
        /// </summary>
        protected abstract void SafeAwake();
        protected abstract void SafeOnDestroy();
        protected abstract void OnToggleClick();

        [Inject]
        private void Construct(ICollaborationService collaborationService,
            IPhotonConnectionService photonConnectionService)
        {
            m_collaborationService = collaborationService;
            m_photonConnectionService = photonConnectionService;
        }

        private void Awake()
        {
            m_toggleButtonHelper.OnClick += OnToggleClick;
            m_photonConnectionService.OnJoinedRoom += OnJoinedRoom;
            m_photonConnectionService.OnLeaveRoom += OnLeaveRoom;
            // The initial state uses InPhotonRoom alone, while a later join also requires Photon
            // not to be in offline mode.
            m_mainMenuButton.ToggleButton(m_photonConnectionService.InPhotonRoom);
            SafeAwake();
        }

        private void OnDestroy()
        {
            m_toggleButtonHelper.OnClick -= OnToggleClick;
            m_photonConnectionService.OnJoinedRoom -= OnJoinedRoom;
            m_photonConnectionService.OnLeaveRoom -= OnLeaveRoom;
            SafeOnDestroy();
        }

        private void OnJoinedRoom()
        {
            // Offline mode joins a room locally, so the button stays hidden there.
            m_mainMenuButton.ToggleButton(!PhotonNetwork.OfflineMode);
        }

        private void OnLeaveRoom()
        {
            m_mainMenuButton.ToggleButton(false);
        }
    }
}
