/*
 * Maps keyboard shortcuts to step navigation: P or comma loads the previous step and N or period
 * the next one. Both go through the service's LoadRoomStateFromClick with the selected index minus
 * or plus one. This class does no range check, so the index passed can be -1 or one past the last
 * step.
 */
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using OVRSimpleJSON;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    public class PresentationShortcutsController : MonoBehaviour
    {
        private IPresentationSetupService m_presentationService;

        private void Awake()
        {
            m_presentationService = ServiceContainer.Instance.GetService<IPresentationSetupService>();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Comma))
                PreviousStep();
            if(Input.GetKeyDown(KeyCode.N) || Input.GetKeyDown(KeyCode.Period))
                NextStep();
        }

        private void PreviousStep()
        {
            m_presentationService.LoadRoomStateFromClick(m_presentationService.SelectedStepIndex - 1);
        }
        private void NextStep()
        {
            m_presentationService.LoadRoomStateFromClick(m_presentationService.SelectedStepIndex + 1);
        }
    }
}
