/*
 * Button that leaves the presentation by closing the project through the injected open-and-close
 * service. It passes null as the first argument and asks for the project to be set to cloud and
 * the room to online. The click listener is attached only while the component is enabled.
 */
using Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    [RequireComponent(typeof(Button))]
    public class ExitPresentationButton : MonoBehaviour
    {
        private Button ExitButton;
        
        private IProjectOpenAndCloseService m_projectClosingService;

        [Inject]
        public void Construct(IProjectOpenAndCloseService projectClosingService)
        {
            m_projectClosingService = projectClosingService;
        }
        
        private void Awake()
        {
            ExitButton = GetComponent<Button>();
        }

        private void OnEnable()
        {
            ExitButton.onClick.AddListener(ExitPresentation);
        }
        
        private void OnDisable()
        {
            ExitButton.onClick.RemoveAllListeners();
        }

        private void ExitPresentation()
        {
            // Clicks that arrive while a close is already in progress are ignored, so repeated
            // taps do not start a second close.
            if (m_projectClosingService.IsClosingProject)
            {
                return;
            }
           
            m_projectClosingService.CloseProject(null, setToCloud : true, setRoomToOnline : true);
        }
    }
}
