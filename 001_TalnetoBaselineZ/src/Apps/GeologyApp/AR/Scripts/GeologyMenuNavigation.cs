/*
 * Navigation works as a small state machine over three screen objects. State starts at
 * ProjectList, and SetNavigationState keeps exactly one of the three screens active. Leaving
 * ProjectView closes the open project. The method then awaits the fade-in of the new screen if
 * that screen carries a UIMenuScreenAnimationHandler. Start, the close button and other screens,
 * such as the project list, drive it through IGeologyMenuNavigation.
 */
using System.Threading.Tasks;
using Talneto.BaselineZ.Apps.GeologyApp.AR.UI;
using Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZ.Apps.GeologyApp.AR.Scripts
{
    /// <summary>
    /// Shows one screen of the AR app at a time, starting with the project list. Leaving the
    /// project view, by its close button or otherwise, closes the open project.
    /// </summary>
    public class GeologyMenuNavigation : MonoBehaviour, IGeologyMenuNavigation
    {
        [SerializeField] private GameObject m_projectListScreen;
        [SerializeField] private GameObject m_projectDetailsScreen;
        [SerializeField] private GameObject m_projectViewScreen;
        [SerializeField] private Button m_closeProjectButton;

        private IProjectOpenAndCloseService m_projectOpenAndCloseService;

        public MenuNavigationStateEnum State { get; private set; } = MenuNavigationStateEnum.ProjectList;

        [Inject]
        public void Construct(IProjectOpenAndCloseService projectOpenAndCloseService)
        {
            m_projectOpenAndCloseService = projectOpenAndCloseService;
        }

        private void Awake()
        {
            // Returning to the list leaves ProjectView, so SetNavigationState also closes the
            // project; the returned task is not awaited.
            m_closeProjectButton.onClick.AddListener(() => SetNavigationState(MenuNavigationStateEnum.ProjectList));
        }

        private void Start()
        {
            // State already holds ProjectList here, so no project is closed; the call only syncs
            // the screen objects to that state.
            SetNavigationState(MenuNavigationStateEnum.ProjectList);
        }

        public async Task SetNavigationState(MenuNavigationStateEnum state)
        {
            // The project is closed only on a transition out of ProjectView. Setting ProjectView
            // again while already in it keeps the project open.
            if (State == MenuNavigationStateEnum.ProjectView && state != MenuNavigationStateEnum.ProjectView)
            {
                m_projectOpenAndCloseService.CloseProject(null);
            }

            // State changes before the screens switch and before the animation is awaited, so
            // callers reading State during the fade already see the new value.
            State = state;
            m_projectListScreen.SetActive(state == MenuNavigationStateEnum.ProjectList);
            m_projectDetailsScreen.SetActive(state == MenuNavigationStateEnum.ProjectDetails);
            m_projectViewScreen.SetActive(state == MenuNavigationStateEnum.ProjectView);

            // Every state other than the list or details falls through to the project view screen.
            var screen = state == MenuNavigationStateEnum.ProjectList ? m_projectListScreen
                : state == MenuNavigationStateEnum.ProjectDetails ? m_projectDetailsScreen : m_projectViewScreen;
            var animation = screen.GetComponent<UIMenuScreenAnimationHandler>();
            // A screen without the handler completes at once, with no animation.
            if (animation != null)
            {
                await animation.AnimateIn();
            }
        }
    }
}
