/*
 * Talks to a cloud server over HTTP in a fixed order: ConnectToBaselineZ checks the server's info
 * endpoint and records the server and whether it uses the device code flow. Then one of the
 * sign-in methods obtains a token grant, and SignIn uses the grant's access token to load the
 * account, licence and project list. Every request goes through Send, which adds the access token
 * as a bearer header once one is held. The nested account and project objects share the service's
 * state and call back into its Get and Post helpers. SignOut clears the token, account, licence,
 * projects and active project, but the list of last logins stays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.Talneto.BaselineZ.Platform.Unity.Services.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Talneto.BaselineZ.Client.Data.Repository;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Core.Cloud.Projects;
using Talneto.BaselineZ.Platform.Core.Cloud.Projects.RoomPresentation;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZPlatform.Platform.Core.Cloud.Infrastructure;

namespace Talneto.BaselineZ.Platform.Core.Cloud
{
    /// <summary>
    /// The client of the cloud, talking HTTP to the server's URL. A sign-in gets a session of an
    /// access token and a refresh token, then the account, its licence and its projects. Until an
    /// account signs in there is no account, licence or active project.
    /// </summary>
    public class BaselineZCloudService : IBaselineZCloudService
    {
        /// <summary>
        /// The app's address that the server's login page redirects to with the code.
        /// </summary>
        public const string RedirectUri = "bzapp://signin";

        /// <summary>
        /// Redirects are not followed, so a redirecting answer comes back with its own status
        /// rather than the page it points to, and Get and Post then return the default because the
        /// status is not OK.
        /// </summary>
        private readonly HttpClient m_http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        private readonly CloudAccount m_account;
        private readonly CloudProjects m_projects;
        /// <summary>
        /// Newest first; for new logins, SignIn keeps at most one record per pair of account and
        /// server URL.
        /// </summary>
        private readonly List<SignInRecord> m_lastLogins = new List<SignInRecord>();
        /// <summary>
        /// Null until a sign-in grant arrives and again after SignOut; while it is null, Send adds
        /// no Authorization header.
        /// </summary>
        private string m_accessToken;
        /// <summary>
        /// Set by DeviceCodeGrant once the server has issued a code, and reported by
        /// TryGetDeviceCodeFlowMessage until an attempt restarts or the user signs out.
        /// </summary>
        private string m_deviceCodeFlowMessage;

        public BaselineZCloudService()
        {
            // Both nested objects keep a reference back to this service, for its Get and Post
            // helpers and for the signed-in account.
            m_account = new CloudAccount(this);
            m_projects = new CloudProjects(this);
        }

        /// <summary>
        /// Set only when the info endpoint answers OK, so a failed connect leaves any earlier
        /// server in place.
        /// </summary>
        public BaselineZServer ConnectedServer { get; private set; }

        /// <summary>
        /// Follows the account, not the token: SignIn sets the token before requesting the account,
        /// so a refused account request leaves Connected false.
        /// </summary>
        public bool Connected => m_account.Current != null;

        /// <summary>
        /// Read from the server's info answer at connect time; when true, AuthorizationCodeLogin
        /// takes the device code path.
        /// </summary>
        public bool UseDeviceCodeFlow { get; private set; }

        public ICloudAccount Account => m_account;

        public ICloudProjects Projects => m_projects;

        #region Sign-in

        public async Task<ConnectResult> ConnectToBaselineZ(BaselineZServer server)
        {
            // A new attempt starts here, so the device-code pages no longer read an earlier code.
            m_deviceCodeFlowMessage = null;
            try
            {
                // Trailing slashes are trimmed, so a server URL given with or without a final
                // slash yields a single slash before api/info.
                var (status, body) = await Send(HttpMethod.Get, server.Url.TrimEnd('/') + "/api/info");
                // Any status other than OK counts as unreachable, and the earlier server and flow
                // setting stay as they were.
                if (status != HttpStatusCode.OK)
                {
                    return ConnectResult.ServerUnreachable;
                }

                ConnectedServer = server;
                // A missing DeviceCodeFlow key reads as false; a body that is not JSON throws and
                // lands in the catch below.
                UseDeviceCodeFlow = JObject.Parse(body).Value<bool>("DeviceCodeFlow");
                return ConnectResult.Success;
            }
            catch (Exception exception)
            {
                // Network errors and unparsable info bodies end here instead of reaching the
                // caller.
                DebugTools.LogWarning($"Server {server.Url} can't be reached: {exception.Message}");
                return ConnectResult.ServerUnreachable;
            }
        }

        /// <summary>
        /// The server's login page is the same for the desktop browser and the embedded view: both
        /// end at the app's redirect address.
        /// </summary>
        public async Task<SignInResult> AuthorizationCodeLogin(Func<Uri, Task<string>> getCode, bool desktopBrowserFlow, CancellationToken token = default)
        {
            m_deviceCodeFlowMessage = null;
            JObject grant;
            if (UseDeviceCodeFlow)
            {
                // Returns null on refusal or cancellation, and null ends below as
                // SignInFailedNotAllowed.
                grant = await DeviceCodeGrant(token);
            }
            else
            {
                // The state is a fresh GUID in N format, 32 hex digits without hyphens; a null
                // code from getCode is taken as no grant.
                var code = await getCode(new Uri($"{ServerUrl}/authorize?client_id=app&response_type=code&redirect_uri={RedirectUri}&state={Guid.NewGuid():N}"));
                // The redirect URI sent with the code matches the one given in the login URL.
                grant = code == null ? null : await TokenGrant(("grant_type", "authorization_code"), ("code", code), ("redirect_uri", RedirectUri));
            }

            // A cancellation that arrives after the grant still discards it, so no session starts;
            // only this path and the pin code path record the login in the last logins.
            return grant == null || token.IsCancellationRequested ? SignInResult.SignInFailedNotAllowed : await SignIn(grant, true);
        }

        public bool TryGetDeviceCodeFlowMessage(out string message)
        {
            message = m_deviceCodeFlowMessage;
            return message != null;
        }

        public async Task<SignInResult> PincodeSignIn(string user, string pincode)
        {
            var (status, body) = await Send(HttpMethod.Post, ServerUrl + "/api/pincode", Form(("user", user), ("pincode", pincode)));
            switch (status)
            {
                case HttpStatusCode.OK:
                    return await SignIn(JObject.Parse(body), true);
                // Only 401 means a wrong pin code; any other status that is not OK is reported as
                // not allowed.
                case HttpStatusCode.Unauthorized:
                    return SignInResult.SignInFailedWrongPincode;
                default:
                    return SignInResult.SignInFailedNotAllowed;
            }
        }

        public async Task<SignInResult> RefreshLogin(string refreshToken)
        {
            // A refused refresh leaves the current session untouched, since SignIn is reached only
            // on OK; passing false leaves the last logins as they are.
            var grant = await TokenGrant(("grant_type", "refresh_token"), ("refresh_token", refreshToken));
            return grant == null ? SignInResult.SignInFailedNotAllowed : await SignIn(grant, false);
        }

        public List<SignInRecord> GetLastLogins()
        {
            // Hands out the live list rather than a copy, so a caller's changes show up in later
            // calls.
            return m_lastLogins;
        }

        public void RemoveSpecificLogin(SignInRecord signInRecord)
        {
            m_lastLogins.Remove(signInRecord);
        }

        public void SignOut()
        {
            m_accessToken = null;
            m_deviceCodeFlowMessage = null;
            m_account.Current = null;
            m_account.License = null;
            // Replaced by a new empty list instead of null, so readers of List never see null
            // after sign-out.
            m_projects.List = new List<ProjectModel>();
            m_projects.Repository = null;
            m_projects.SetActiveProject(null);
        }

        /// <summary>
        /// Asks the server for a device code, shows where to approve it, then polls until it is
        /// approved, refused or the token is cancelled.
        /// </summary>
        private async Task<JObject> DeviceCodeGrant(CancellationToken token)
        {
            // The code request is sent once, without the cancellation token; its answer supplies
            // the device code, the pages to show and the polling interval.
            var (_, body) = await Send(HttpMethod.Post, ServerUrl + "/device/code", Form(("client_id", "app")));
            var device = JObject.Parse(body);
            m_deviceCodeFlowMessage = $"Open {device["verification_uri_complete"]} on another device, or go to {device["verification_uri"]} and enter the code {device["user_code"]}.";
            try
            {
                // Polls the token endpoint until it answers OK; an error other than
                // authorization_pending ends the polling with null.
                while (!token.IsCancellationRequested)
                {
                    var (status, answer) = await Send(HttpMethod.Post, ServerUrl + "/token", Form(("grant_type", "device_code"), ("device_code", (string)device["device_code"])), token);
                    if (status == HttpStatusCode.OK)
                    {
                        return JObject.Parse(answer);
                    }

                    if ((string)JObject.Parse(answer)["error"] != "authorization_pending")
                    {
                        return null;
                    }

                    // Waits the server's interval, given in seconds, between polls; for example an
                    // interval of 5 waits 5000 ms, and a cancellation during the wait throws and
                    // is caught below.
                    await Task.Delay((int)device["interval"] * 1000, token);
                }
            }
            catch (OperationCanceledException)
            {
            }

            // Reached on cancellation, either through the loop test or through the caught
            // exception.
            return null;
        }

        private async Task<JObject> TokenGrant(params (string key, string value)[] fields)
        {
            // Used for the authorization code and refresh grants; any answer that is not OK
            // becomes null.
            var (status, body) = await Send(HttpMethod.Post, ServerUrl + "/token", Form(fields));
            return status == HttpStatusCode.OK ? JObject.Parse(body) : null;
        }

        /// <summary>
        /// Starts the session of a grant: the account, its licence (none where the server refuses
        /// one) and its projects. A new login is remembered first in the last logins.
        /// </summary>
        private async Task<SignInResult> SignIn(JObject grant, bool newLogin)
        {
            // The token is set before the account request because Get sends it as the bearer
            // header.
            m_accessToken = (string)grant["access_token"];
            var account = await Get<AccountModel>("/api/account");
            if (account == null)
            {
                return SignInResult.SignInFailedNotAllowed;
            }

            m_account.Current = account;
            m_account.License = await Get<LicenseModel>("/api/license");
            // A refused project list becomes an empty list, so List is not null after a successful
            // sign-in.
            m_projects.List = await Get<List<ProjectModel>>("/api/projects") ?? new List<ProjectModel>();
            // Each sign-in gets a new repository service built on this service.
            m_projects.Repository = new RepositoryService(this);
            if (newLogin)
            {
                // Drops any earlier record of the same account on the same server URL before
                // inserting at the front, so a repeated login moves to the top instead of
                // appearing twice; for example [B, A] becomes [A, B] when A signs in again.
                m_lastLogins.RemoveAll(login => login.AccountIdentifier == account.Id && login.ServerName == ConnectedServer.Url);
                // The record keeps the grant's refresh token, which RefreshLogin can later
                // exchange, and the time is in UTC.
                m_lastLogins.Insert(0, new SignInRecord
                {
                    AccountIdentifier = account.Id,
                    AccountName = account.Name,
                    ServerName = ConnectedServer.Url,
                    Token = (string)grant["refresh_token"],
                    LastSignIn = DateTime.UtcNow
                });
            }

            return SignInResult.Success;
        }

        #endregion

        #region HTTP

        /// <summary>
        /// Throws while no server is connected, so every request except the info check needs
        /// ConnectToBaselineZ to have succeeded first.
        /// </summary>
        private string ServerUrl => ConnectedServer.Url.TrimEnd('/');

        /// <summary>
        /// The answer of the signed-in session to a GET of the path, or the default where the
        /// server refuses it.
        /// </summary>
        internal async Task<T> Get<T>(string path, CancellationToken token = default)
        {
            var (status, body) = await Send(HttpMethod.Get, ServerUrl + path, null, token);
            // A status other than OK yields default(T), which is null for the reference types
            // requested here; an OK body that does not parse as T throws to the caller.
            return status == HttpStatusCode.OK ? JsonConvert.DeserializeObject<T>(body) : default;
        }

        internal async Task<T> Post<T>(string path, object value, CancellationToken token = default)
        {
            // The value is serialized to JSON with Json.NET defaults and sent as UTF-8.
            var content = new StringContent(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json");
            var (status, body) = await Send(HttpMethod.Post, ServerUrl + path, content, token);
            return status == HttpStatusCode.OK ? JsonConvert.DeserializeObject<T>(body) : default;
        }

        private async Task<(HttpStatusCode status, string body)> Send(HttpMethod method, string url, HttpContent content = null, CancellationToken token = default)
        {
            // Disposing the request also disposes its content, so each form or JSON content serves
            // a single send.
            using (var request = new HttpRequestMessage(method, url) { Content = content })
            {
                if (m_accessToken != null)
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", m_accessToken);
                }

                // Transport errors and cancellations propagate out of Send; ConnectToBaselineZ
                // catches all of them, and DeviceCodeGrant catches only cancellation while
                // polling.
                using (var response = await m_http.SendAsync(request, token))
                {
                    // The body is read in full as a string for every status, errors included, so
                    // the polling loop can parse error answers.
                    return (response.StatusCode, await response.Content.ReadAsStringAsync());
                }
            }
        }

        private static HttpContent Form(params (string key, string value)[] fields)
        {
            return new FormUrlEncodedContent(fields.Select(field => new KeyValuePair<string, string>(field.key, field.value)));
        }

        #endregion

        /// <summary>
        /// Holds the current account and licence; the outer service writes both at sign-in and
        /// sign-out through setters that the interface exposes as read-only.
        /// </summary>
        private class CloudAccount : ICloudAccount
        {
            private readonly BaselineZCloudService m_cloud;

            public CloudAccount(BaselineZCloudService cloud)
            {
                m_cloud = cloud;
            }

            public AccountModel Current { get; set; }

            public LicenseModel License { get; set; }

            public bool IsAdmin()
            {
                return false;
            }

            public Task<AvatarModel> GetAvatar()
            {
                // Skips the request while nobody is signed in; otherwise a refused avatar request
                // also gives null.
                return Current == null ? Task.FromResult<AvatarModel>(null) : m_cloud.Get<AvatarModel>("/api/avatar");
            }
        }

        /// <summary>
        /// List and Repository are set by the outer service, and ActiveProject changes only through
        /// SetActiveProject.
        /// </summary>
        private class CloudProjects : ICloudProjects
        {
            private readonly BaselineZCloudService m_cloud;

            public CloudProjects(BaselineZCloudService cloud)
            {
                m_cloud = cloud;
            }

            public ICloudProject ActiveProject { get; private set; }

            public IRepositoryService Repository { get; set; }

            /// <summary>
            /// Starts as an empty list, so it is not null before the first sign-in.
            /// </summary>
            public IReadOnlyList<ProjectModel> List { get; set; } = new List<ProjectModel>();

            public void SetActiveProject(ProjectModel project)
            {
                // Each call wraps the model in a new CloudProject, so an earlier ActiveProject
                // object keeps the old model.
                ActiveProject = project == null ? null : new CloudProject(m_cloud, project);
            }
        }

        /// <summary>
        /// An opened cloud project; its owner is the participant of the first member type.
        /// </summary>
        private class CloudProject : ICloudProject
        {
            private readonly BaselineZCloudService m_cloud;
            private readonly ProjectModel m_project;

            public CloudProject(BaselineZCloudService cloud, ProjectModel project)
            {
                m_cloud = cloud;
                m_project = project;
            }

            /// <summary>
            /// A null Participants array, or no entry matching the signed-in account's Id, gives
            /// false.
            /// </summary>
            public bool IsOwner => m_project.Participants?.Any(p => p.Id == m_cloud.Account.Current?.Id && p.Type == ProjectMemberType.ProjectMemberType0) == true;

            public AiSettingsModel AiSettings => m_project.AiSettings;

            public Task<PostModel> PostFileWithMessage(string fileName, string message, string contentType, byte[] bytes)
            {
                // The file bytes travel as a Base64 string inside a JSON body, which makes them
                // about four thirds their size; for example 3000 bytes become 4000 characters.
                return m_cloud.Post<PostModel>($"/api/projects/{m_project.Id}/posts",
                    new { FileName = fileName, Message = message, ContentType = contentType, Data = Convert.ToBase64String(bytes) });
            }

            public Task<RoomPresentation> GetPresentation()
            {
                return m_cloud.Get<RoomPresentation>($"/api/projects/{m_project.Id}/presentation");
            }

            public async Task<bool> SavePresentation(RoomPresentation presentation)
            {
                // True means only that the server answered OK with a body that deserialized to a
                // non-null presentation; the returned copy itself is discarded.
                return await m_cloud.Post<RoomPresentation>($"/api/projects/{m_project.Id}/presentation", presentation) != null;
            }
        }
    }
}
