/*
 * Shows a Vuplex canvas web view and forwards its URL changes as plain strings. EnableWebView
 * activates the object before awaiting initialization, and it removes the URL listener before
 * adding it, so repeated calls leave one subscription. Closing, by the button or by a direct call,
 * deactivates the object and runs the stored onClosing at most once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Vuplex.WebView;

namespace Talneto.BaselineZPlatform.Systems.WebView
{
    /// <summary>
    /// The web view object of the app's canvas with its close button. Animating and the full-screen
    /// layout are left to how the canvas draws it.
    /// </summary>
    public class WebViewService : MonoBehaviour, IWebViewService
    {
        [SerializeField] private CanvasWebViewPrefab m_webView;
        [SerializeField] private Button m_closeButton;

        private Action m_onClosing;
        private Action m_onClosingViaButton;

        public event Action<string> OnURLChanged;

        private void Awake()
        {
            m_closeButton.onClick.AddListener(() =>
            {
                // The button's own callback runs before the shared closing path, so it precedes
                // onClosing.
                m_onClosingViaButton?.Invoke();
                DisableWebView(true, true);
            });
        }

        public async void EnableWebView(string url, bool animate, Action onClosing, Action onClosingViaButton, bool showCloseButton, bool fullScreen)
        {
            m_onClosing = onClosing;
            m_onClosingViaButton = onClosingViaButton;
            gameObject.SetActive(true);
            m_closeButton.gameObject.SetActive(showCloseButton);
            // Being async void, the method returns to its caller here until the view is
            // initialized, and the caller cannot await it.
            await m_webView.WaitUntilInitialized();
            m_webView.WebView.UrlChanged -= OnUrlChanged;
            m_webView.WebView.UrlChanged += OnUrlChanged;
            m_webView.WebView.LoadUrl(url);
        }

        public void DisableWebView(bool animate, bool fullScreen)
        {
            gameObject.SetActive(false);
            // The callback is cleared before it runs, so a second DisableWebView does not call it
            // again, including one that the callback itself triggers.
            var onClosing = m_onClosing;
            m_onClosing = null;
            onClosing?.Invoke();
        }

        private void OnUrlChanged(object sender, UrlChangedEventArgs e)
        {
            OnURLChanged?.Invoke(e.Url);
        }
    }
}
