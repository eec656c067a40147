/*
 * Keeps in PlayerPrefs, as JSON, the server and account to sign back in to at the next start, and
 * hands them out once: TakeSessionDetails reads them, then overwrites them with null.
 */
using Newtonsoft.Json;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Platform.Unity.SignIn;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Platform.Unity.Services
{
    /// <summary>
    /// Keeps the session to restore in the device's preferences.
    /// </summary>
    public class StartUpService : IStartUpService
    {
        public const string SessionKey = "StartUpDetails";

        private readonly IBaselineZCloudService m_cloudService;

        public StartUpService(IBaselineZCloudService cloudService)
        {
            m_cloudService = cloudService;
        }

        public void StoreSessionDetails(bool restoreSession)
        {
            // Unless restoring is asked for while connected, null is stored, which clears an
            // earlier session.
            var details = restoreSession && m_cloudService.Connected
                ? new StartUpDetails { Server = m_cloudService.ConnectedServer, UserId = m_cloudService.Account.Current.Id }
                : null;
            PlayerPrefs.SetString(SessionKey, JsonConvert.SerializeObject(details));
        }

        public StartUpDetails TakeSessionDetails()
        {
            // The "null" default gives a null result when nothing was ever stored.
            var details = JsonConvert.DeserializeObject<StartUpDetails>(PlayerPrefs.GetString(SessionKey, "null"));
            StoreSessionDetails(false);
            return details;
        }
    }
}
