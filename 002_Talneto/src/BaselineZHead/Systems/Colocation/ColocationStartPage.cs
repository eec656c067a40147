/*
 * Each time the page is enabled while colocation is active, it searches for a colocation session
 * and moves the menu to the found or not-found page when the search reports back. A skip button
 * sends the user straight to the host page. Disabling the page removes the button listener and
 * leaves any session through the discovery manager.
 */
using Talneto.BaselineZPlatform.Platform.Unity.UIControl.Menus;
using Talneto.BaselineZPlatform.Systems.Colocation;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Colocation
{
    public class ColocationStartPage : MonoBehaviour
    {
        [SerializeField] MenuStackControllerWithFade m_menuController;

        [SerializeField] private RectTransform m_sessionFoundPage;
        [SerializeField] private RectTransform m_sessionNotFoundPage;
        [SerializeField] private RectTransform m_hostPage;

        [SerializeField] private ColocationDiscoveryManager m_colocationDiscoveryManager;
        [SerializeField] private Button m_skipAndHostButton;

        private IColocationService m_colocationService;

        [Inject]
        public void Construct(IColocationService colocationService)
        {
            this.m_colocationService = colocationService;
        }

        private async void OnEnable()
        {
            m_skipAndHostButton.onClick.AddListener(SkipSearchingForColocationSession);

            if (m_colocationService.IsColocationActive)
            {
                await m_colocationDiscoveryManager.TryJoinColocationSession(sessionFound =>
                {
                    // A result that arrives after this page was deactivated leaves the menu stack
                    // unchanged.
                    if (gameObject.activeSelf)
                    m_menuController.PushMenuPage(sessionFound ? m_sessionFoundPage : m_sessionNotFoundPage);
                });
            }
        }

        private void SkipSearchingForColocationSession()
        {
            m_menuController.PushMenuPage(m_hostPage);
        }

        private async void OnDisable()
        {
            m_skipAndHostButton.onClick.RemoveListener(SkipSearchingForColocationSession);
            await m_colocationDiscoveryManager.TryLeaveColocationSession();
        }
    }
}
