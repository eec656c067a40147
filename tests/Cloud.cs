using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Cloud;
using Newtonsoft.Json;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZPlatform.Platform.Unity.Services;
using Talneto.BaselineZPlatform.Systems.ServerSelection;
using TMPro;
using Talneto.BaselineZ.Platform.Unity.Application;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace Program.Tests
{
    /// <summary>
    /// The cloud server stand-in on free ports (one signing in by its login page, one by device
    /// codes), and a device that has added the server and remembers nothing else.
    /// </summary>
    public static class TestCloud
    {
        private static CloudServer s_server;
        private static CloudServer s_deviceCodeServer;

        public static string Url => (s_server ?? (s_server = Start(FreePort(), false))).Url;

        public static string DeviceCodeUrl => (s_deviceCodeServer ?? (s_deviceCodeServer = Start(FreePort(), true))).Url;

        public static CloudServer Start(int port, bool deviceCode)
        {
            var server = new CloudServer(Path.Combine(AppContext.BaseDirectory, "Data"), port, deviceCode);
            server.Start();
            return server;
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>A new device on which the user added the server and chose it.</summary>
        public static void NewDevice(string url)
        {
            PlayerPrefs.SetString(SignInService.RecordsKey, "[]");
            PlayerPrefs.SetString(StartUpService.SessionKey, "null");
            PlayerPrefs.SetString(ServerSelectionDropdown.UserServersKey, JsonConvert.SerializeObject(new[] { new BaselineZServer { Name = "Test cloud", Url = url } }));
            PlayerPrefs.SetString(ServerSelectionDropdown.SelectedServerKey, url);
        }

        /// <summary>Starts the HEAD app on a new device and adds the account by the web view with the PIN.</summary>
        public static void AddAccount(string url, string pincode, bool igloo = false)
        {
            NewDevice(url);
            App.Start(igloo: igloo);
            App.Run("frames 5", "click SignIn/Accounts/AddAccount");
            App.Until("SignIn/Pincode/Input");
            App.Run($"type SignIn/Pincode/Input {pincode}");
            Player.RunUntil(() => SceneManager.GetActiveScene().name == ApplicationConstants.RoomScene);
        }

        public static string Text(string path) => GameObject.Find(path).GetComponent<TMP_Text>().text;
    }
}
