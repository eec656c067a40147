using System;

namespace Talneto.BaselineZPlatform.Systems.WebView
{
    /// <summary>
    /// The app's one web view, shown over the app for pages such as a server's login page.
    /// </summary>
    public interface IWebViewService
    {
        /// <summary>
        /// Raised with each URL the view reaches.
        /// </summary>
        event Action<string> OnURLChanged;

        /// <summary>
        /// Shows the view with the URL. onClosing runs when the view closes, and
        /// onClosingViaButton first when the user closes it with its close button.
        /// </summary>
        void EnableWebView(string url, bool animate, Action onClosing, Action onClosingViaButton, bool showCloseButton, bool fullScreen);

        void DisableWebView(bool animate, bool fullScreen);
    }
}
