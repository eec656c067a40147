/*
 * Button whose click either hands the user back to the spectator role or closes the project.
 * Editors inside a presentation room are switched to spectator by setting the selected role on the
 * presentation service. Everyone else closes the project through the open-and-close service, with
 * the same arguments the exit button uses. Both services are supplied through the injected
 * Construct method.
 */
using Talneto.BaselineZ.Geology.Unity.Runtime.Scripts.UIControl;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    [RequireComponent(typeof(Button))]
    public class FinishPresentationButton : MonoBehaviour
    {
        private Button m_button;

        private IPresentationSetupService m_presentationService;
        private IProjectOpenAndCloseService m_projectClosingService;

        [Inject]
        public void Construct(IPresentationSetupService presentationSetupService, IProjectOpenAndCloseService projectClosingService)
        {
            m_presentationService = presentationSetupService;
            m_projectClosingService = projectClosingService;
        }

        private void Awake()
        {
            m_button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            m_button.onClick.AddListener(OnButtonClick);
        }

        private void OnDisable()
        {
            m_button.onClick.RemoveAllListeners();
        }

        private void OnButtonClick()
        {
            // Both conditions must hold. An editor outside a presentation room, or a non-editor
            // inside one, takes the close path instead.
            if (m_presentationService.CanEdit && m_presentationService.IsPresentationRoom)
            {
                m_presentationService.SelectedPresentationRole = PresentationRole.Spectator;
            }
            else
            {
                if (m_projectClosingService.IsClosingProject)
                {
                    return;
                }

                // CloseProject repeats the in-progress check, so a call to it from elsewhere is
                // guarded as well.
                CloseProject();
            }
        }

        private void CloseProject()
        {
            if (m_projectClosingService.IsClosingProject)
            {
                return;
            }

            m_projectClosingService.CloseProject(null, setToCloud : true, setRoomToOnline : true);
        }
    }
}
