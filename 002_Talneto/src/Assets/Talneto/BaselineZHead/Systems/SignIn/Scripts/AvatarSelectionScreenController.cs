/*
 * Drives the sign-in screen where the user picks a server and then either a previously used
 * account or a new one. Choosing a server in the dropdown publishes that server's device sign-in
 * history through OnValidAccountsChanged. Choosing an account connects to the server, shows the
 * PIN page and wires its events to CheckPincode, which signs in and, on success, loads the room
 * scene. AddAccount instead connects and opens either the device-code page or the web-view login.
 * m_selectedAccount, the dropdown's selected server and the menu's interaction flag are shared
 * across these async steps, and menu interaction is switched off while a step runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Unity.Application;
using Assets.Talneto.BaselineZ.Platform.Unity.Services.Infrastructure;
using Assets.Talneto.BaselineZ.Platform.Unity.Services.Models;
using Assets.Talneto.BaselineZ.Platform.Unity.UIControl.Page;
using Assets.Talneto.BaselineZPlatform.Platform.Unity.Settings;
using Assets.Talneto.BaselineZPlatform.Platform.Unity.ThirdParty.Tasks.Extensions;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZPlatform.Platform.Core.Cloud.Infrastructure;
using Talneto.BaselineZ.Platform.MRTK.UIControl.SignIn;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZPlatform.Platform.Unity.SignIn;
using Talneto.BaselineZPlatform.Platform.Unity.ThirdParty.Tasks.Extensions;
using Talneto.BaselineZPlatform.Platform.Unity.UIControl.Menus;
using Talneto.BaselineZPlatform.Platform.Unity.UIControl.UIText;
using Talneto.BaselineZPlatform.Systems.Login.Pincode;
using Talneto.BaselineZPlatform.Systems.ServerSelection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Assets.Talneto.BaselineZHead.Systems.SignIn.Scripts
{
    public class AvatarSelectionScreenController : MonoBehaviour
    {
        [SerializeField] private ServerSelectionDropdown m_serverSelectionDropdown;

        [SerializeField] private AnimatedTextObject m_serverInfoText;

        [SerializeField] private WebViewSignIn m_webViewSignIn;

        [SerializeField] private RectTransform m_webViewPage;

        [SerializeField] private DeviceCodeFlowScreenController m_deviceCodeFlowPage;

        [SerializeField] private PincodeController m_pincodeController;

        [SerializeField] private RectTransform m_pincodeControllerRectTransfom;

        [SerializeField] private MenuStackController m_menuController;

        [SerializeField] private UserAddServerPanel m_addServerPanel;

        [SerializeField] private Button m_addServerButton;

        private LoginSettings m_loginSettings;
        private ISignInService m_signInService;
        private IBaselineZCloudService m_baselineZCloudService;
        /// <summary>
        /// Set by ExistingAccountSelected after its connection attempt, and read by CheckPincode
        /// for the account identifier and for clearing history when sign-in is refused.
        /// </summary>
        private SignInRecord m_selectedAccount;
        
        /// <summary>
        /// Raised with a server's accounts and name when the server changes, and with two nulls
        /// when this page is hidden.
        /// </summary>
        public event Action<IEnumerable<SignInRecord>, string> OnValidAccountsChanged;

        /// <summary>
        /// Zenject calls this to supply the services; every other method here assumes it has
        /// already run.
        /// </summary>
        [Inject]
        private void Construct(ISignInService signInService, IBaselineZCloudService baselineZCloudService, LoginSettings loginSettings)
        {
            m_signInService = signInService;
            m_baselineZCloudService = baselineZCloudService;
            m_loginSettings = loginSettings;
        }

        /// <summary>
        /// The dropdown subscription lasts from Awake to OnDestroy, so account lists still update
        /// while the page is disabled; the menu and button hooks follow OnEnable and OnDisable
        /// instead.
        /// </summary>
        private void Awake()
        {
            m_serverSelectionDropdown.OnServerSelected += OnServerChanged;
        }

        private void OnEnable()
        {
            m_menuController.OnBeforePageHidden += OnPageHidden;
            m_addServerButton.onClick.AddListener(OnAddServer);
        }

        private void OnDisable()
        {
            m_menuController.OnBeforePageHidden -= OnPageHidden;
            m_addServerButton.onClick.RemoveListener(OnAddServer);
            // Clears the connection status so a stale message is not shown when the page is
            // enabled again.
            m_serverInfoText.SetText(string.Empty);
        }

        private void OnDestroy()
        {
            m_serverSelectionDropdown.OnServerSelected -= OnServerChanged;
        }
        
        public void TryRestoreSession(StartUpDetails startUpDetails)
        {
            m_serverSelectionDropdown.SelectedServer = startUpDetails.Server;

            // FirstOrDefault gives null when the startup user is not in this server's history,
            // which sends control to AddAccount instead.
            SignInRecord? signInRecord = m_signInService.GetDistinctDeviceSignInHistory(startUpDetails.Server.Url, 5).FirstOrDefault(x => x.AccountIdentifier == startUpDetails.UserId);
            if (signInRecord != null)
            {
                // Passing false skips the message delay before the PIN page appears.
                ExistingAccountSelected(signInRecord, false);
            }
            else
            {
                // This page is pushed first so the login page that AddAccount pushes sits above it
                // on the stack.
                m_menuController.PushMenuPage(GetComponent<RectTransform>());
                AddAccount();
            }
        }

        private void OnPageHidden(RectTransform rectTransform)
        {
            // Only hiding this page clears the account list; hiding any other page is ignored.
            if (rectTransform == GetComponent<RectTransform>())
            {
                OnValidAccountsChanged?.Invoke(null, null);
            }
        }
        
        public async void AddAccount()
        {
            // If the connection fails, only the status text set by ConnectToServer changes and no
            // login page opens.
            BaselineZServer selectedServer = m_serverSelectionDropdown.SelectedServer!;
            ConnectResult connectResult = await ConnectToServer(selectedServer);
            if (connectResult == ConnectResult.Success)
            {
                if (m_baselineZCloudService.UseDeviceCodeFlow)
                {
                    m_deviceCodeFlowPage.TryStartLogin(selectedServer);
                    m_menuController.PushMenuPage(m_deviceCodeFlowPage.RectTransform);
                }
                else
                {
                    m_webViewSignIn.TryStartLogin(selectedServer);
                    m_menuController.PushMenuPage(m_webViewPage);
                }
            }
        }

        private void OnServerChanged(BaselineZServer server)
        {
            // The history is reversed before listeners get it, so they receive it in the opposite
            // order from the service.
            IEnumerable<SignInRecord> accounts =
                m_signInService.GetDistinctDeviceSignInHistory(server.Url, 5).Reverse();
            OnValidAccountsChanged?.Invoke(accounts, server.Name);
        }

        private void OnAddServer()
        {
            m_menuController.PushMenuPage(m_addServerPanel.GetComponent<RectTransform>());
        }

        public async void ExistingAccountSelected(SignInRecord signIn, bool playAnimations = true)
        {
            // A record's ServerName holds the server URL, which is also how the last-login lookup
            // in CheckPincode matches it.
            if (m_serverSelectionDropdown.SelectedServer.Url != signIn.ServerName)
            {
                DebugTools.LogWarning($"The selected server {m_serverSelectionDropdown.SelectedServer.Url} does not correspond with the account server {signIn.ServerName}");
                return;
            }

            // Interaction is turned back on here only when the connection fails or no account is
            // set; on success it stays off, and CheckPincode turns it on when it finishes.
            m_menuController.ToggleMenuInteraction(false);
            ConnectResult connectResult = await ConnectToServer(m_serverSelectionDropdown.SelectedServer!);
            // Assigned after the await, so CheckPincode reads whichever account was chosen last.
            m_selectedAccount = signIn;
            
            if (playAnimations)
            {
                // Gives time to read the status message; 1.5 seconds becomes 1500 ms, and the int
                // cast drops any fraction of a millisecond.
                await Task.Delay((int)(m_loginSettings.ShowMessagesSeconds * 1000));
            }
            
            if (connectResult == ConnectResult.Success && m_selectedAccount != null)
            {
                m_pincodeController.ShowAccountInfo(m_selectedAccount);
                // These handlers are added on every selection; the PIN page drops them when it
                // hides, so choosing an account again leaves only this pair.
                m_pincodeController.OnPincodeCancelled += () => m_baselineZCloudService.SignOut();
                // The lambda captures this call's signIn, so CheckPincode receives the account
                // name selected here.
                m_pincodeController.OnPincodeTyped += pincode => CheckPincode(pincode, signIn.AccountName);
                m_menuController.PushMenuPage(m_pincodeControllerRectTransfom);
            }
            else
            {
                m_menuController.ToggleMenuInteraction(true);
            }
        }
        
        private async Task<ConnectResult> ConnectToServer(BaselineZServer server)
        {
            ConnectResult connectResult = await m_baselineZCloudService.ConnectToBaselineZ(server);
            // The result is mapped to a message and color from settings and shown before the
            // caller acts on it.
            var connectionCase = m_loginSettings.GetServerConnectionMessage(connectResult);
            m_serverInfoText.SetText(connectionCase.Message, connectionCase.MessageColor);
            return connectResult;
        }
        
        private async void CheckPincode(string pincode, string user)
        {
            m_menuController.ToggleMenuInteraction(false);
            SignInResult result;

            // A non-blank account name restores the stored session for the selected account's
            // identifier; otherwise the cloud service's pincode sign-in is called.
            if (!string.IsNullOrWhiteSpace(user))
            {
                result = await m_signInService.RestoreSignInWithPincode(
                    m_serverSelectionDropdown.SelectedServer!,
                    m_selectedAccount.AccountIdentifier,
                    pincode);
            }
            else
            {
                result = await m_baselineZCloudService.PincodeSignIn(user, pincode);
            }

            m_pincodeController.ShowText(m_loginSettings.GetSignInConnectionMessage(result));
            if (result == SignInResult.Success)
            {
                // Looks for a last-login record of the now signed-in email on the selected server
                // URL; when one exists, the pincode is stored and that record removed.
                SignInRecord? signInRecord = m_baselineZCloudService.GetLastLogins()
                    .FirstOrDefault(x => x.AccountIdentifier == m_baselineZCloudService.Account.Current.Email
                                         && x.ServerName == m_serverSelectionDropdown.SelectedServer!.Url);
                if (signInRecord != null)
                {
                    // The pincode should otherwise have been stored upon successful pincode login, so this step is
                    // simply a precaution in case of something having gone wrong.
                    m_signInService.StoreSignInWithPincode(pincode);
                    m_baselineZCloudService.RemoveSpecificLogin(signInRecord);
                }
                
                // StartRoom is async void and not awaited, so interaction is re-enabled below
                // while the room scene is still loading.
                StartRoom();
            }
            else if (result == SignInResult.AlreadyLoggedIn
                     || result == SignInResult.SignInFailedWithLockout
                     || result == SignInResult.SignInFailedNotAllowed)
            {
                // For these refusals the account is dropped from the device history, the message
                // stays up for the settings delay, and the PIN page is popped; any other failure
                // leaves the PIN page open for another try.
                m_signInService.ClearDistinctDevice(m_selectedAccount);
                await Task.Delay((int)(m_loginSettings.ShowMessagesSeconds * 1000));
                m_menuController.PopMenuPage();
            }
            
            m_menuController.ToggleMenuInteraction(true);
        }
        
        private async void StartRoom()
        {
            // Waits so the success message can be read before the menu hides.
            await Task.Delay((int)(m_loginSettings.ShowMessagesSeconds * 1000));
            m_menuController.HideMenu(true);
            // Unused assets are released before the room scene loads additively on top of the
            // current scene.
            await Resources.UnloadUnusedAssets();
            AsyncOperation loadScene = SceneManager.LoadSceneAsync(ApplicationConstants.RoomScene, LoadSceneMode.Additive);
            // Polls every 100 ms; SetActiveScene needs the scene fully loaded, so it must come
            // after this loop.
            while (!loadScene.isDone)
            {
                await Task.Delay(100);
            }
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(ApplicationConstants.RoomScene));
        }
    }
}
