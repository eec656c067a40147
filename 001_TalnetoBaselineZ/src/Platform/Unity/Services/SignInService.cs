/*
 * Handles PIN sign-in on this device on top of the cloud service. Records are loaded once from
 * PlayerPrefs in the constructor, kept in a list, and written back as JSON after every change.
 * StoreSignInWithPincode moves the cloud's last login into that list with a PIN hash.
 * RestoreSignInWithPincode checks a PIN against it and refreshes the session from the stored
 * token. Records are matched by server and account identifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Assets.Talneto.BaselineZ.Platform.Unity.Services.Models;
using Newtonsoft.Json;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Signs users in on this device. The device keeps, in its preferences, a record per account
    /// and server with the account's session and its PIN's hash; a right PIN restores the session,
    /// and too many wrong ones in a row lock the record out.
    /// </summary>
    public class SignInService : ISignInService
    {
        public const string RecordsKey = "SignInRecords";
        public const int MaxPincodeAttempts = 3;

        private readonly IBaselineZCloudService m_cloudService;
        private readonly List<SignInRecord> m_records;

        public SignInService(IBaselineZCloudService cloudService)
        {
            m_cloudService = cloudService;
            // The default of an empty JSON array gives an empty list on the first run.
            m_records = JsonConvert.DeserializeObject<List<SignInRecord>>(PlayerPrefs.GetString(RecordsKey, "[]"));
        }

        /// <summary>
        /// Only the server whose session this device keeps can be signed in to again.
        /// </summary>
        public Task<SignInResult> Reconnect(BaselineZServer server)
        {
            // Succeeds only for the server the cloud is connected to, and only while it has a
            // current account.
            bool hasSession = server != null && server == m_cloudService.ConnectedServer && m_cloudService.Account.Current != null;
            return Task.FromResult(hasSession ? SignInResult.Success : SignInResult.SignInFailedNotAllowed);
        }

        public IEnumerable<SignInRecord> GetDistinctDeviceSignInHistory(string serverUrl, int count)
        {
            // Records store the server URL in ServerName; the result is newest first, holds at
            // most count records, and is copied into a list.
            return m_records.Where(record => record.ServerName == serverUrl).OrderByDescending(record => record.LastSignIn).Take(count).ToList();
        }

        public void StoreSignInWithPincode(string pincode)
        {
            var login = m_cloudService.GetLastLogins().FirstOrDefault(record => record.AccountIdentifier == m_cloudService.Account.Current?.Id
                                                                                && record.ServerName == m_cloudService.ConnectedServer.Url);
            if (login == null)
            {
                return;
            }

            // Removing first keeps one record per server and account, so storing a PIN again
            // replaces the old one.
            Remove(login);
            login.PincodeHash = Hash(login, pincode);
            login.FailedPincodeAttempts = 0;
            m_records.Add(login);
            Save();
            // Takes the login off the cloud's own last-login list after it has been saved here.
            m_cloudService.RemoveSpecificLogin(login);
        }

        public async Task<SignInResult> RestoreSignInWithPincode(BaselineZServer server, string accountIdentifier, string pincode)
        {
            var record = m_records.FirstOrDefault(r => r.ServerName == server.Url && r.AccountIdentifier == accountIdentifier);
            if (record == null)
            {
                return SignInResult.SignInFailedNotAllowed;
            }

            if (record.PincodeHash != Hash(record, pincode))
            {
                // Saved at once so the count survives a restart; with MaxPincodeAttempts at 3, the
                // third wrong PIN in a row returns a lockout, and the first two return a wrong-PIN
                // result.
                record.FailedPincodeAttempts++;
                Save();
                return record.FailedPincodeAttempts >= MaxPincodeAttempts ? SignInResult.SignInFailedWithLockout : SignInResult.SignInFailedWrongPincode;
            }

            record.FailedPincodeAttempts = 0;
            record.LastSignIn = DateTime.UtcNow;
            Save();
            // The stored token is handed to the cloud, and its sign-in result is returned as is.
            return await m_cloudService.RefreshLogin(record.Token);
        }

        public void ClearDistinctDevice(SignInRecord signInRecord)
        {
            Remove(signInRecord);
            Save();
        }

        /// <summary>
        /// The sign-in screen is the app's first scene, under the room, so it is loaded again alone.
        /// </summary>
        public void SignOut()
        {
            m_cloudService.SignOut();
            // Reloads by the name of the first loaded scene, which replaces all loaded scenes.
            SceneManager.LoadScene(SceneManager.GetSceneAt(0).name);
        }

        private void Remove(SignInRecord signInRecord)
        {
            m_records.RemoveAll(r => r.ServerName == signInRecord.ServerName && r.AccountIdentifier == signInRecord.AccountIdentifier);
        }

        private void Save()
        {
            PlayerPrefs.SetString(RecordsKey, JsonConvert.SerializeObject(m_records));
        }

        private static string Hash(SignInRecord record, string pincode)
        {
            using (var sha = SHA256.Create())
            {
                // Server and account go into the hashed text, so one PIN gives different hashes
                // for different records.
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes($"{record.ServerName}|{record.AccountIdentifier}|{pincode}")));
            }
        }
    }
}
