/*
 * Runs one device-code sign-in attempt at a time and shows its progress in a text field with a
 * loading indicator. TryStartLogin cancels any earlier attempt, gives the new one its own token
 * and starts two unawaited tasks. WaitForLogin connects to the chosen server and signs in, while
 * ShowMessage polls the cloud service for the device-code message. Both check their token after
 * each await, so an attempt that was replaced or has failed stops writing to the shared text and
 * indicator.
 */
using Talneto.BaselineZPlatform.Platform.Core.Cloud.Infrastructure;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.MRTK.UIControl.SignIn;
using TMPro;
using UnityEngine;
using Zenject;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using System.Threading;
using System.Threading.Tasks;

namespace Assets.Talneto.BaselineZHead.Systems.SignIn.Scripts
{
    [RequireComponent(typeof(RectTransform))]
    public class DeviceCodeFlowScreenController : SignInWithPincode
    {
        [SerializeField] 
        private RectTransform m_rectTransform;
        [SerializeField]
        private TMP_Text m_codeText;
        [SerializeField]
        private GameObject m_loadingIndicator;

        /// <summary>
        /// Owned by the current attempt only; each new attempt cancels and disposes the previous
        /// source before replacing it.
        /// </summary>
        private CancellationTokenSource m_cancellationToken;
        private TaskCompletionSource<string> m_codeSource;

        public RectTransform RectTransform => m_rectTransform;

        [Inject]
        void Construct(IBaselineZCloudService baselineZCloudService, ApplicationType applicationType)
        {
            m_baselineZCloudService = baselineZCloudService;
            m_applicationType = applicationType;
        }

        public async void TryStartLogin(BaselineZServer server)
        {
            // Cancelling first makes the old attempt's pending continuations see their token
            // cancelled and return without touching the UI.
            m_cancellationToken?.Cancel();
            m_cancellationToken?.Dispose();
            m_cancellationToken = new CancellationTokenSource();

            var token = m_cancellationToken.Token;

            m_loadingIndicator.SetActive(true);
            m_codeText.gameObject.SetActive(false);

            // Not awaited, so connecting and polling for the message run side by side.
            WaitForLogin(server, token);

            ShowMessage(token);
        }

        private async void WaitForLogin(BaselineZServer server, CancellationToken token) 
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
                    // Cancelling ends ShowMessage's polling loop, so a later code message cannot
                    // replace this error.
                    m_cancellationToken.Cancel();
                }

                return;
            }

            m_codeSource = new TaskCompletionSource<string>();

            // The last argument is true only for ApplicationType.ARFOUNDATION.
            var login = m_baselineZCloudService.AuthorizationCodeLogin(_ => m_codeSource.Task, m_applicationType == ApplicationType.ARFOUNDATION, token);

            SignInResult result = await login;

            if (token.IsCancellationRequested)
            {
                return;
            }

            if (result == SignInResult.Success)
            {
                NewAccountSelected();
            }
            else
            {
                m_loadingIndicator.SetActive(false);
                m_codeText.gameObject.SetActive(true);
                m_codeText.text = m_loginSettings.GetSignInConnectionMessage(result).Message;

                // As with a connection failure, this stops the message poll so the error stays
                // visible.
                m_cancellationToken.Cancel();
            }
        }

        private async void ShowMessage(CancellationToken token) 
        {
            // Polls on a pool thread every 500 ms until a message arrives or the token is
            // cancelled; a message that appears 1.2 s in is read at the 1.5 s check.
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
