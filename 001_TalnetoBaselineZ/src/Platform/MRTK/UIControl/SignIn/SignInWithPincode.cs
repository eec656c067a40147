/*
 * Final step of sign-in. After a cloud login, it shows the pincode page for the current account.
 * When a pincode is typed, it stores the pincode, shows the success message and locks the menu;
 * after a delay it hides the menu, additively loads the room scene and makes that scene active.
 * Cancelling the pincode removes the most recent stored login. A subclass calls NewAccountSelected
 * once its own login succeeds.
 */
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Unity.Application;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Core.Infrastructure.Extensions;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Platform.Unity.UIControl.Menus;
using Talneto.BaselineZPlatform.Systems.Login.Pincode;
using UnityEngine;
using Zenject;
using Assets.Talneto.BaselineZPlatform.Platform.Unity.Settings;
using UnityEngine.SceneManagement;
using Assets.Talneto.BaselineZ.Platform.Unity.Services.Models;

namespace Talneto.BaselineZ.Platform.MRTK.UIControl.SignIn
{
    public class SignInWithPincode : MonoBehaviour
    {
        [SerializeField] private PincodeController m_pincodeController;
        [SerializeField] private RectTransform m_pincodePage;
        [SerializeField] private MenuStackController m_menuStackController;
        /// <summary>
        /// Prompt shown on the pincode page until the user types a pincode or cancels.
        /// </summary>
        [SerializeField] private string m_chooseNewPincodeText = "Please choose a 6-digit pincode";

        protected ApplicationConfiguration m_applicationConfiguration;
        protected IBaselineZCloudService m_baselineZCloudService;
        protected ApplicationType m_applicationType;
        private ISignInService m_signInService;
        protected LoginSettings m_loginSettings;

        /// <summary>
        /// Zenject calls this at injection, which fills the protected fields that subclasses also
        /// read.
        /// </summary>
        [Inject]
        private void Construct(ApplicationConfiguration applicationConfiguration,
            IBaselineZCloudService baselineZCloudService, ISignInService signInService, LoginSettings loginSettings, ApplicationType applicationType)
        {
            m_applicationConfiguration = applicationConfiguration;
            m_baselineZCloudService = baselineZCloudService;
            m_signInService = signInService;
            m_loginSettings = loginSettings;
            m_applicationType = applicationType;
        }

        protected void NewAccountSelected()
        {
            // Picks the history entry whose account matches the signed-in account. FirstOrDefault
            // yields null if none matches, and that null is passed on to ShowAccountInfo.
            var signInRecord = m_signInService.GetDistinctDeviceSignInHistory(m_baselineZCloudService.ConnectedServer.Url, 5).FirstOrDefault(x => x.AccountIdentifier == m_baselineZCloudService.Account.Current.Id);

            m_pincodeController.ShowAccountInfo(signInRecord);

            // Handlers are added on every call; the pincode page drops them when it hides, so only
            // this call's pair runs.
            m_pincodeController.OnPincodeCancelled += () => 
            {
                // Removes the entry at index 0 of GetLastLogins, then clears the prompt.
                m_baselineZCloudService.RemoveSpecificLogin(m_baselineZCloudService.GetLastLogins()[0]);
                m_pincodeController.ShowText(string.Empty);
            };

            m_pincodeController.OnPincodeTyped += (pincode) =>
            {
                StorePincode(pincode);
                m_pincodeController.ShowText(string.Empty);
            };

            // The page is pushed after both handlers are attached, so input on it can't arrive
            // before they are in place.
            m_menuStackController.PushMenuPage(m_pincodePage);

            m_pincodeController.ShowText(m_chooseNewPincodeText);
        }

        /// <summary>
        /// Being async void, it runs fire-and-forget from StorePincode, and StorePincode never
        /// observes an exception thrown here.
        /// </summary>
        private async void StartRoom()
        {
            // Seconds are converted to milliseconds, so 2.5 seconds waits 2500 ms, keeping the
            // success message visible before the menu hides.
            await Task.Delay((int)(m_loginSettings.ShowMessagesSeconds * 1000));

            m_menuStackController.HideMenu(true);

            await Resources.UnloadUnusedAssets();

            // Additive mode keeps the current scene loaded alongside the room.
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(ApplicationConstants.RoomScene, LoadSceneMode.Additive);

            // Wait until the asynchronous scene fully loads
            while (!asyncLoad.isDone)
            {
                // Polls every 100 ms until Unity reports the load as done.
                await Task.Delay(100);
            }

            // Making the room the active scene sends newly created objects to it and uses its
            // lighting settings.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(ApplicationConstants.RoomScene));
        }

        private void StorePincode(string pincode)
        {
            m_signInService.StoreSignInWithPincode(pincode);

            m_pincodeController.ShowText(m_loginSettings.GetSignInConnectionMessage(SignInResult.Success));

            // Menu interaction is turned off so nothing on the menu can be used while StartRoom
            // waits and loads.
            m_menuStackController.ToggleMenuInteraction(false);

            StartRoom();
        }
    }
}
