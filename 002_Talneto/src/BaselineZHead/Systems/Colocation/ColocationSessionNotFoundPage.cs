/*
 * Offers two choices after no colocation session is found: retry pushes the search page and host
 * pushes the host page onto the menu stack. Listeners are added on enable and removed on disable,
 * so a disabled page ignores presses and re-enabling never leaves a second listener.
 */
using Talneto.BaselineZPlatform.Platform.Unity.UIControl.Menus;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZHead.Systems.Colocation
{
    public class ColocationSessionNotFoundPage : MonoBehaviour
    {
        [SerializeField] private MenuStackControllerWithFade m_menuController;
        [SerializeField] private RectTransform m_searchForSessionPage;
        [SerializeField] private RectTransform m_hostPage;
        [SerializeField] private Button m_retryButton;
        [SerializeField] private Button m_hostButton;

        void OnEnable()
        {
            this.m_retryButton.onClick.AddListener(OnRetry);
            this.m_hostButton.onClick.AddListener(OnHost);

        }

        void OnDisable()
        {
            this.m_retryButton.onClick.RemoveListener(OnRetry);
            this.m_hostButton.onClick.RemoveListener(OnHost);
        }

        private void OnRetry()
        {
            this.m_menuController.PushMenuPage(this.m_searchForSessionPage);
        }

        private void OnHost()
        {
            this.m_menuController.PushMenuPage(this.m_hostPage);
        }
    }
}
