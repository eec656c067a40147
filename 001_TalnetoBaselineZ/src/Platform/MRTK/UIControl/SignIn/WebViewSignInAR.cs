using Talneto.BaselineZ.Geology.Unity.Application;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Platform.Core.Cloud.Infrastructure;
using Talneto.BaselineZPlatform.Systems.WebView;
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Platform.MRTK.UIControl.SignIn
{
    public class WebViewSignInAR : MonoBehaviour
    {
        /// <summary>
        /// Passed to the service both when the web view is opened and when it is closed.
        /// </summary>
        [SerializeField] private bool m_openScreenWebView = true;

        private IWebViewService m_webViewService = null;
        protected ApplicationConfiguration m_applicationConfiguration;
        protected IBaselineZCloudService m_cloud;
        private ISettingsService m_settingsService;

        public event EventHandler OnSuccesfullWebSignIn;

        /// <summary>
        /// Replaced at each TryStartLogin; the URL handler completes the current one.
        /// </summary>
        private TaskCompletionSource<string> m_codeSource = null;

        [Inject]
        private void Construct(IWebViewService webViewService, ApplicationConfiguration applicationConfiguration,
            IBaselineZCloudService cloud, ISettingsService settingsService)
        {
            m_webViewService = webViewService;
            m_applicationConfiguration = applicationConfiguration;
            m_cloud = cloud;
            m_settingsService = settingsService;
        }

        public async void TryStartLogin(BaselineZServer server, Action onWebViewClosingCallback = null, Action onWebViewClosingViaButtonCallback = null)
        {
            m_codeSource = new TaskCompletionSource<string>();

            // Subscribed before connecting so an early redirect is not missed; it is removed on
            // redirect, when the view closes or when the server can't be reached.
            m_webViewService.OnURLChanged += OnWebViewOnUrlChanged;

            if ((await m_cloud.ConnectToBaselineZ(server)) == ConnectResult.Success)
            {
                // The flag is true only when the settings service reports ARFOUNDATION.
                bool isDesktopBrowserFlow = m_settingsService.GetApplicationType() == ApplicationType.ARFOUNDATION;

                if ((await m_cloud.AuthorizationCodeLogin((uri) =>
                {
                    // The close callback detaches the URL handler before calling the caller's
                    // callback, and the button-close callback is passed on unchanged.
                    m_webViewService.EnableWebView(uri.ToString(), true, () =>
                    {
                        m_webViewService.OnURLChanged -= OnWebViewOnUrlChanged;
                        onWebViewClosingCallback?.Invoke();
                    }, onWebViewClosingViaButtonCallback, true, m_openScreenWebView);

                    // AuthorizationCodeLogin awaits this task until the redirect supplies the
                    // code.
                    return m_codeSource.Task;
                }, isDesktopBrowserFlow)).Equals(SignInResult.Success))
                {
                    // Listeners are notified before the web view is closed.
                    OnSuccesfullWebSignIn?.Invoke(this, EventArgs.Empty);

                    m_webViewService.DisableWebView(true, m_openScreenWebView);
                }
            }
            else
            {
                m_webViewService.OnURLChanged -= OnWebViewOnUrlChanged;
            }
        }

        private void OnWebViewOnUrlChanged(string url)
        {
            if (url.StartsWith("bzapp://") && m_codeSource.Task.Status == TaskStatus.WaitingForActivation)
            {
                var uri = new Uri(url);
                NameValueCollection queryCollection = HttpUtility.ParseQueryString(uri.Query);
                // If the code parameter is absent, the task completes with null.
                m_codeSource?.SetResult(queryCollection["code"]);
                m_webViewService.OnURLChanged -= OnWebViewOnUrlChanged;
            }
        }
    }
}
