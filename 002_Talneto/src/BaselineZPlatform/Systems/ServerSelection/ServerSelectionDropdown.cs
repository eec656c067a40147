using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Talneto.BaselineZPlatform.Platform.Unity.Settings;
using Newtonsoft.Json;
using Talneto.BaselineZ.Platform.Core.Cloud;
using TMPro;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZPlatform.Systems.ServerSelection
{
    /// <summary>
    /// Picks the server to sign in to: the servers of the login settings and those the user added
    /// on this device. The choice is remembered for the next start.
    /// </summary>
    public class ServerSelectionDropdown : MonoBehaviour
    {
        public const string UserServersKey = "UserServers";
        public const string SelectedServerKey = "SelectedServer";

        [SerializeField] private TMP_Dropdown m_dropdown;

        private readonly List<BaselineZServer> m_servers = new List<BaselineZServer>();
        private BaselineZServer m_selectedServer;

        public event Action<BaselineZServer> OnServerSelected;

        /// <summary>
        /// Selecting a server with the URL of a listed one selects that one.
        /// </summary>
        public BaselineZServer SelectedServer
        {
            get => m_selectedServer;
            set
            {
                m_selectedServer = m_servers.FirstOrDefault(server => server.Url == value.Url) ?? value;
                m_dropdown.SetValueWithoutNotify(m_servers.IndexOf(m_selectedServer));
                PlayerPrefs.SetString(SelectedServerKey, m_selectedServer.Url);
                OnServerSelected?.Invoke(m_selectedServer);
            }
        }

        [Inject]
        private void Construct(LoginSettings loginSettings)
        {
            m_servers.AddRange(loginSettings.Servers);
            m_servers.AddRange(UserServers());
        }

        private void Awake()
        {
            m_dropdown.onValueChanged.AddListener(index => SelectedServer = m_servers[index]);
        }

        private void Start()
        {
            ShowServers();
            var remembered = PlayerPrefs.GetString(SelectedServerKey, string.Empty);
            SelectedServer = m_servers.FirstOrDefault(server => server.Url == remembered) ?? m_servers[0];
        }

        /// <summary>
        /// Adds a server on this device and selects it.
        /// </summary>
        public void AddServer(BaselineZServer server)
        {
            var added = UserServers();
            added.Add(server);
            PlayerPrefs.SetString(UserServersKey, JsonConvert.SerializeObject(added));
            m_servers.Add(server);
            ShowServers();
            SelectedServer = server;
        }

        private void ShowServers()
        {
            m_dropdown.ClearOptions();
            m_dropdown.AddOptions(m_servers.Select(server => server.Name).ToList());
        }

        private static List<BaselineZServer> UserServers()
        {
            return JsonConvert.DeserializeObject<List<BaselineZServer>>(PlayerPrefs.GetString(UserServersKey, "[]"));
        }
    }
}
