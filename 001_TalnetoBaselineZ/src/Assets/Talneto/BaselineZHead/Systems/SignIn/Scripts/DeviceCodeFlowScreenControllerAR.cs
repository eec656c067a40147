/*
 * Runs a device-code sign-in on a Page, showing a loading indicator and then the code message or
 * an error. Each call to TryStartLogin cancels the previous attempt and starts two unawaited tasks
 * with a fresh token: WaitForLogin connects to the server and signs in, and ShowMessage polls the
 * cloud service for the message to show. On success the caller's onLogin callback runs and the
 * page hides itself. Disabling the component cancels the attempt, so its continuations return
 * without touching the UI.
 */
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZPlatform.Platform.Core.Cloud.Infrastructure;
using Talneto.BaselineZ.Platform.MRTK.UIControl.SignIn;
using Talneto.BaselineZPlatform.Systems.MenuPanels.General;
using System;
using System.Threading;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using Zenject;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Assets.Talneto.BaselineZHead.Systems.SignIn.Scripts
{
    [RequireComponent(typeof(RectTransform))]
    public class DeviceCodeFlowScreenControllerAR : SignInWithPincode
    {
        [SerializeField]
        private Page m_page;
        [SerializeField]
        private TMP_Text m_codeText;
        [SerializeField]
        private GameObject m_loadingIndicator;

        /// <summary>
        /// Holds the current attempt's source; null before the first attempt and after OnDisable.
        /// </summary>
        private CancellationTokenSource m_cancellationToken;
        private TaskCompletionSource<string> m_codeSource;

        public Page Page => m_page;

        [Inject]
        void Construct(IBaselineZCloudService baselineZCloudService, ApplicationType applicationType)
        {
            m_baselineZCloudService = baselineZCloudService;
            m_applicationType = applicationType;
        }

        private void Awake() 
        {
            // The page starts hidden and is shown only by code outside this component.
            m_page.HidePage();
        }

        private void OnDisable()
        {
            // Cancelling here makes both running tasks return at their next token check.
            m_cancellationToken?.Cancel();
            m_cancellationToken?.Dispose();
            m_cancellationToken = null;
        }

        public async void TryStartLogin(BaselineZServer server, Action onLogin)
        {
            m_cancellationToken?.Cancel();
            m_cancellationToken?.Dispose();
            // The earlier attempt keeps its own cancelled token, so its late results are dropped.
            m_cancellationToken = new CancellationTokenSource();

            var token = m_cancellationToken.Token;

            m_loadingIndicator.SetActive(true);
            m_codeText.gameObject.SetActive(false);

            // Not awaited; the login and the message poll share only the token and the UI fields.
            WaitForLogin(server, onLogin, token);

            ShowMessage(token);
        }

        private async void WaitForLogin(BaselineZServer server, Action onLogin, CancellationToken token)
        {
            ConnectResult connectResult = await m_baselineZCloudService.ConnectToBaselineZ(server);
            if (connectResult != ConnectResult.Success || token.IsCancellationRequested)
            {
                // A server that can't be reached ends the attempt with its message, as a failed
                // login does.
                if (!token.IsCancellationRequested)
                {
                    m_loadingIndicator.SetActive(false);
                    m_codeText.gameObject.SetActive(true);
                    m_codeText.text = m_loginSettings.GetServerConnectionMessage(connectResult).Message;
                    // Also stops ShowMessage's loop, so the connection error is not replaced by a
                    // code message.
                    m_cancellationToken.Cancel();
                }

                return;
            }

            m_codeSource = new TaskCompletionSource<string>();

            // Passes true only when the application type is ARFOUNDATION.
            var login = m_baselineZCloudService.AuthorizationCodeLogin(_ => m_codeSource.Task, m_applicationType == ApplicationType.ARFOUNDATION, token);

            SignInResult result = await login;

            if (token.IsCancellationRequested)
            {
                return;
            }

            if (result == SignInResult.Success)
            {
                // The callback runs before the page hides, and only for an attempt that was not
                // cancelled.
                onLogin?.Invoke();
                await Page.HidePage();
            }
            else
            {
                m_loadingIndicator.SetActive(false);
                m_codeText.gameObject.SetActive(true);
                m_codeText.text = m_loginSettings.GetSignInConnectionMessage(result).Message;

                // Ends the message poll so the sign-in error stays on screen.
                m_cancellationToken.Cancel();
            }
        }

        private async void ShowMessage(CancellationToken token)
        {
            // Checks the service every 500 ms on a pool thread; the loop exits when a message is
            // returned or the token is cancelled, whichever comes first.
            string text = await Task.Run(async () =>
            {
                string text = string.Empty;
                while (!m_baselineZCloudService.TryGetDeviceCodeFlowMessage(out text) && !token.IsCancellationRequested)
                {
                    await Task.Delay(500);
                }

                return text;
            });

            // A cancelled attempt leaves the page to the error or the attempt that replaced it.
            if (token.IsCancellationRequested)
            {
                return;
            }

            m_loadingIndicator.SetActive(false);
            m_codeText.gameObject.SetActive(true);
            m_codeText.text = text;
        }
    }
}
