/*
 * Drives the sign-in screens end to end through the test cloud and the App command runner, then
 * checks the visible texts, the active scene and the device's sign-in history. Most tests seed an
 * account or a new device with TestCloud, start the app, click and type by object path, and wait
 * with App.Until or Player.RunUntil for the page that should follow. The history read through
 * GetDistinctDeviceSignInHistory with a limit of five is the shared check for what the device
 * remembers for each server. The device-code tests approve a code by fetching the shown
 * verification address over HTTP, as a user would.
 */
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Assets.Talneto.BaselineZ.Platform.Unity.Services.Models;
using Newtonsoft.Json;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZHead.Scripts.Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    public class SignInTests
    {
        /// <summary>
        /// True while the active scene is the room scene. It serves both as a direct assertion and
        /// as a RunUntil condition, because the scene switch may land some frames after the pincode
        /// is accepted.
        /// </summary>
        private static bool InRoom => SceneManager.GetActiveScene().name == ApplicationConstants.RoomScene;

        [Fact]
        public void WebViewSignIn_WithANewPincode_OpensTheRoom()
        {
            // No app is started here: the test expects adding the account with its pincode to
            // leave the app signed in and in the room.
            TestCloud.AddAccount(TestCloud.Url, "123456");

            Assert.True(InRoom);
            Assert.Equal("Ada Berg", App.Get<IBaselineZCloudService>().Account.Current.Name);
            // The history for this server, capped at five entries, must hold exactly one record,
            // for the account just used.
            Assert.Equal(new[] { "Ada Berg" }, App.Get<ISignInService>().GetDistinctDeviceSignInHistory(TestCloud.Url, 5).Select(r => r.AccountName));
        }

        [Fact]
        public void ServerChoice_ListsTheAccountsRememberedForThatServer()
        {
            TestCloud.AddAccount(TestCloud.Url, "123456");
            // Five frames let the account list build before its rows are looked up by path.
            App.Start();
            App.Run("frames 5");
            Assert.NotNull(GameObject.Find("SignIn/Accounts/List/Ada Berg"));

            // Adding a second server selects it, so the list should then show only that server's
            // accounts, and the account remembered for the first server must disappear.
            App.Run("click SignIn/Accounts/AddServer", "type SignIn/AddServer/Name Other", "type SignIn/AddServer/Url http://127.0.0.1:9", "click SignIn/AddServer/Add");
            Assert.Equal("Other", TestCloud.Text("SignIn/Accounts/Server/Caption"));
            Assert.Null(GameObject.Find("SignIn/Accounts/List/Ada Berg"));
        }

        [Fact]
        public void DeviceCodeSignIn_ShowsTheCode_AndGoesOnOnceItIsApproved()
        {
            TestCloud.NewDevice(TestCloud.DeviceCodeUrl);
            App.Start();
            App.Run("frames 5", "click SignIn/Accounts/AddAccount");
            // Polls until the code text holds a verification address with a user_code parameter,
            // which shows the device-code request has been answered.
            Player.RunUntil(() => App.Until("SignIn/DeviceCode/Code").GetComponent<TMPro.TMP_Text>().text.Contains("user_code"));
            // Back and AddAccount again: the page shows the new attempt's code, not the dropped one's.
            var first = TestCloud.Text("SignIn/DeviceCode/Code");
            App.Run("click SignIn/DeviceCode/Back", "click SignIn/Accounts/AddAccount");
            // Find may return null while the page is rebuilt, hence the null-conditional. The text
            // must also differ from the first code, so a stale display cannot pass.
            Player.RunUntil(() => GameObject.Find("SignIn/DeviceCode/Code")?.GetComponent<TMPro.TMP_Text>().text is { } text && text.Contains("user_code") && text != first);
            // Takes the first http address that ends in a user_code parameter out of the displayed
            // text.
            var address = Regex.Match(TestCloud.Text("SignIn/DeviceCode/Code"), @"http\S+user_code=\w+").Value;

            // Fetching the address approves the code. App.Wait blocks until the HTTP response
            // arrives, so the app can then notice the approval.
            App.Wait(new HttpClient().GetStringAsync(address));
            App.Until("SignIn/Pincode");
            // An account that is new to the device is asked to choose a pincode rather than to
            // enter one.
            Assert.Equal("Please choose a 6-digit pincode", TestCloud.Text("SignIn/Pincode/Message"));
        }

        [Fact]
        public void RememberedAccount_ShowsAWrongPincode_AndOpensTheRoomWithItsPincode()
        {
            TestCloud.AddAccount(TestCloud.Url, "123456");
            App.Start();
            App.Run("frames 5", "click SignIn/Accounts/List/Ada Berg");
            App.Until("SignIn/Pincode");
            // Half a second gives the pincode check time to answer before the message is read.
            App.Run("type SignIn/Pincode/Input 000000", "wait 0.5");
            Assert.Equal("Wrong pincode, try again", TestCloud.Text("SignIn/Pincode/Message"));

            App.Run("type SignIn/Pincode/Input 123456");
            Assert.True(Player.RunUntil(() => InRoom));
        }

        [Fact]
        public void Pincode_LocksTheAccountOutAfterThreeWrongTries_AndTheDeviceForgetsIt()
        {
            TestCloud.AddAccount(TestCloud.Url, "123456");
            App.Start();
            App.Run("frames 5", "click SignIn/Accounts/List/Ada Berg");
            App.Until("SignIn/Pincode");
            // Three wrong entries, each given time to be checked, reach the lockout.
            App.Run("type SignIn/Pincode/Input 000000", "wait 0.5", "type SignIn/Pincode/Input 000000", "wait 0.5", "type SignIn/Pincode/Input 000000", "wait 0.5");
            Assert.Equal("Too many wrong pincodes: sign in with the account again", TestCloud.Text("SignIn/Pincode/Message"));

            Assert.NotNull(App.Until("SignIn/Accounts"));
            // After the lockout the device must keep no record for this server, so the account has
            // to sign in again from scratch.
            Assert.Empty(App.Get<ISignInService>().GetDistinctDeviceSignInHistory(TestCloud.Url, 5));
        }

        [Fact]
        public void Pincode_ShownAgainAfterCancel_CountsAWrongPincodeOnce()
        {
            TestCloud.AddAccount(TestCloud.Url, "123456");
            App.Start();
            App.Run("frames 5", "click SignIn/Accounts/List/Ada Berg");
            App.Until("SignIn/Pincode");
            // Cancel and then a reopen show the pincode page a second time for the same account.
            App.Run("click SignIn/Pincode/Cancel", "click SignIn/Accounts/List/Ada Berg");
            App.Until("SignIn/Pincode");
            App.Run("type SignIn/Pincode/Input 000000", "wait 0.5");
            // Single also asserts that there is exactly one record. The one wrong entry made after
            // reopening must count as 1, not 2.
            Assert.Equal(1, App.Get<ISignInService>().GetDistinctDeviceSignInHistory(TestCloud.Url, 5).Single().FailedPincodeAttempts);
        }

        [Fact]
        public void AccountList_ListsTheServersAccountsAgain_AfterCancelOnThePincodePage()
        {
            TestCloud.AddAccount(TestCloud.Url, "123456");
            App.Start();
            App.Run("frames 5", "click SignIn/Accounts/List/Ada Berg");
            App.Until("SignIn/Pincode");
            App.Run("click SignIn/Pincode/Cancel");
            // Cancel on the pincode page must bring back the list of the server's remembered
            // accounts.
            Assert.NotNull(GameObject.Find("SignIn/Accounts/List/Ada Berg"));
        }

        [Fact]
        public void Pincode_OfOtherThanSixDigits_IsNotTaken_AndTheRequestShowsAgain()
        {
            TestCloud.NewDevice(TestCloud.Url);
            App.Start();
            App.Run("frames 5", "click SignIn/Accounts/AddAccount");
            App.Until("SignIn/Pincode/Input");
            // Typing with no value gives an entry that is not six digits. The two seconds let any
            // rejection finish before the checks.
            App.Run("type SignIn/Pincode/Input", "wait 2");
            Assert.Equal("Please choose a 6-digit pincode", TestCloud.Text("SignIn/Pincode/Message"));
            // A refused pincode must not create a history record.
            Assert.Empty(App.Get<ISignInService>().GetDistinctDeviceSignInHistory(TestCloud.Url, 5));
        }

        [Fact]
        public void Back_OnTheWebViewPage_ReturnsToTheAccounts()
        {
            TestCloud.NewDevice(TestCloud.Url);
            App.Start();
            App.Run("frames 5", "click SignIn/Accounts/AddAccount");
            App.Until("SignIn/Pincode/Cancel");
            // The test expects Cancel on the new account's pincode request to show the web-view
            // page, whose Back leads to the account list.
            App.Run("click SignIn/Pincode/Cancel", "click SignIn/WebView/Back");
            Assert.NotNull(GameObject.Find("SignIn/Accounts/AddAccount"));
        }

        [Fact]
        public void Pincode_OfASessionTheServerNoLongerKnows_IsRefused_AndTheDeviceForgetsIt()
        {
            // The session is stored against a server that is then disposed. A fresh server on the
            // same port serves the same address but knows nothing of that session.
            var port = TestCloud.FreePort();
            var server = TestCloud.Start(port, false);
            TestCloud.AddAccount(server.Url, "123456");
            server.Dispose();
            using (TestCloud.Start(port, false))
            {
                App.Start();
                App.Run("frames 5", "click SignIn/Accounts/List/Ada Berg");
                App.Until("SignIn/Pincode");
                App.Run("type SignIn/Pincode/Input 123456");
                // The refusal arrives asynchronously, so the test waits for any message before
                // comparing it.
                Player.RunUntil(() => TestCloud.Text("SignIn/Pincode/Message") != "");
                Assert.Equal("The account may not sign in", TestCloud.Text("SignIn/Pincode/Message"));

                // The record is removed some time after the message appears, so the test waits
                // before reading the history.
                App.Run("wait 1.5");
                Assert.Empty(App.Get<ISignInService>().GetDistinctDeviceSignInHistory(server.Url, 5));
            }
        }

        [Fact]
        public void DeviceHistory_HoldsTheFiveLatestSignInsOfEachServer()
        {
            // Six records on one server with sign-in days 1 to 6, plus one record on a second
            // server that reuses the first identifier. Expected result: the five latest, newest
            // first, so days 6 down to 2, with day 1 dropped. The reused identifier on the other
            // server stays a separate entry.
            var records = Enumerable.Range(1, 6).Select(day => new SignInRecord { AccountIdentifier = $"user{day}", AccountName = $"User {day}", ServerName = "http://a", LastSignIn = new System.DateTime(2026, 12, day) })
                .Append(new SignInRecord { AccountIdentifier = "user1", AccountName = "User 1", ServerName = "http://b" });
            // Writes the records as JSON to PlayerPrefs under the service's own key, before the
            // service is built.
            PlayerPrefs.SetString(SignInService.RecordsKey, JsonConvert.SerializeObject(records));
            var signIn = new SignInService(new BaselineZCloudService());

            Assert.Equal(new[] { "User 6", "User 5", "User 4", "User 3", "User 2" }, signIn.GetDistinctDeviceSignInHistory("http://a", 5).Select(r => r.AccountName));
            Assert.Equal(new[] { "User 1" }, signIn.GetDistinctDeviceSignInHistory("http://b", 5).Select(r => r.AccountName));
        }

        [Fact]
        public void SessionStoredAtAPause_IsRestoredAtTheNextStart()
        {
            TestCloud.AddAccount(TestCloud.Url, "123456");
            // Losing focus before the start is the pause at which the session is stored. The next
            // start should offer that session back through its pincode page.
            App.Run("focus off");
            App.Start();
            App.Until("SignIn/Pincode");

            Assert.Equal("Ada Berg", TestCloud.Text("SignIn/Pincode/Account"));
        }

        [Fact]
        public void ExitButton_ClosesTheProject_ThenSignsOut_AndTheSignInScreenReturns()
        {
            TestCloud.AddAccount(TestCloud.Url, "123456");
            // The palm-up gesture shows the hand menu. The first Exit only closes the open
            // project, so the space is empty while the cloud connection holds.
            App.Run("open North Field", "gesture right PalmUp on", "wait 1", "click HandMenu/Panel/Right/Exit/Content", "frames 2");
            Assert.Equal(0, GameObject.Find("Space3D").transform.childCount);
            Assert.True(App.Get<IBaselineZCloudService>().Connected);

            // A second Exit, with no project open, signs out and returns to the account list.
            App.Run("click HandMenu/Panel/Right/Exit/Content");
            Assert.NotNull(App.Until("SignIn/Accounts/List/Ada Berg"));
            Assert.False(App.Get<IBaselineZCloudService>().Connected);
        }

        [Fact]
        public void PauseLongerThanTheLimit_SignsOut_AndTheSessionAsksForItsPincode()
        {
            TestCloud.AddAccount(TestCloud.Url, "123456");
            // A limit of zero minutes makes any pause long enough to sign out.
            Object.FindObjectOfType<SignOutAfterApplicationPause>().SignOutAfterMinutes = 0;
            App.Run("focus off", "focus on");

            Assert.NotNull(App.Until("SignIn/Pincode"));
            Assert.False(App.Get<IBaselineZCloudService>().Connected);
            Assert.Equal("Ada Berg", TestCloud.Text("SignIn/Pincode/Account"));
        }

        [Fact]
        public void SignOut_WithAProjectOpen_LogsNoException()
        {
            TestCloud.AddAccount(TestCloud.Url, "123456");
            var exceptions = 0;
            // Counts only messages logged as exceptions. The handler is removed afterwards, so
            // logs from other tests are not counted.
            Application.LogCallback count = (text, stack, type) => exceptions += type == LogType.Exception ? 1 : 0;
            Application.logMessageReceived += count;
            App.Run("open North Field", "call Support SignOutAfterApplicationPause.CloseAndSignOut");
            Assert.NotNull(App.Until("SignIn/Accounts/List/Ada Berg"));
            // The extra second catches exceptions logged by work that finishes after the account
            // list appears.
            App.Run("wait 1");
            Application.logMessageReceived -= count;
            Assert.Equal(0, exceptions);
        }

        [Fact]
        public void ARSignIn_ListsTheAccountsCloudProjects_WithTheirHistory_AndNoLicence()
        {
            TestCloud.NewDevice(TestCloud.Url);
            App.Start(true);
            App.Run("frames 5", "click ARCanvas/ProjectList/SignIn");
            // Rows are named after the account's cloud projects, so this waits for the list to
            // load after sign-in.
            App.Until("ARCanvas/ProjectList/Rows/West Ridge");
            App.Run("click ARCanvas/ProjectList/Rows/West Ridge/Open", "wait 0.5", "click ARCanvas/ProjectDetail/Portrait/Tabs/HistoryTab", "wait 1");

            Assert.Contains("Added the appraisal wells", TestCloud.Text("ARCanvas/ProjectDetail/Portrait/History/Text"));
            // No ViewInAR button is expected, because the account holds no licence.
            Assert.Null(GameObject.Find("ARCanvas/ProjectDetail/Portrait/ViewInAR"));
        }

        [Fact]
        public void ARDeviceCodeSignIn_AfterTheSessionEnds_ShowsANewCode()
        {
            TestCloud.NewDevice(TestCloud.DeviceCodeUrl);
            App.Start(true);
            App.Run("frames 5", "click ARCanvas/ProjectList/SignIn");
            Player.RunUntil(() => App.Until("ARCanvas/DeviceCode/Code").GetComponent<TMPro.TMP_Text>().text.Contains("user_code"));
            var first = TestCloud.Text("ARCanvas/DeviceCode/Code");
            // Approves the first code by fetching its verification address.
            App.Wait(new HttpClient().GetStringAsync(Regex.Match(first, @"http\S+user_code=\w+").Value));
            // The device-code page is gone once the sign-in completes.
            Player.RunUntil(() => GameObject.Find("ARCanvas/DeviceCode") == null);

            // The page was hidden at the sign-in; once the session ends, the list offers sign-in again.
            App.Get<IBaselineZCloudService>().SignOut();
            // Opening a project and going back returns to the list, where SignIn is offered again
            // after the sign-out.
            App.Run("click ARCanvas/ProjectList/Rows/North Field/Open", "click ARCanvas/ProjectDetail/Portrait/Back", "click ARCanvas/ProjectList/SignIn");
            // Waits up to five seconds for a code that differs from the first, so a reused code
            // fails the test.
            Player.RunUntil(() => App.Until("ARCanvas/DeviceCode/Code").GetComponent<TMPro.TMP_Text>().text.Contains("user_code") && TestCloud.Text("ARCanvas/DeviceCode/Code") != first, 5f);
            Assert.NotEqual(first, TestCloud.Text("ARCanvas/DeviceCode/Code"));
        }
    }
}
