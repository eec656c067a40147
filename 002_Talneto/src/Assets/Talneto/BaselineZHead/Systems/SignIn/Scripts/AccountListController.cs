using System.Collections.Generic;
using System.Linq;
using Assets.Talneto.BaselineZ.Platform.Unity.Services.Models;
using Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Systems.ServerSelection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Talneto.BaselineZHead.Systems.SignIn.Scripts
{
    /// <summary>
    /// The remembered accounts of the selected server on the sign-in screen, a button each that
    /// leads to the account's PIN. At start it restores the session stored for this device.
    /// </summary>
    public class AccountListController : MonoBehaviour
    {
        [SerializeField] private AvatarSelectionScreenController m_avatarSelectionScreen;
        [SerializeField] private Button m_accountButtonTemplate;
        [SerializeField] private Transform m_accountButtonsParent;
        [SerializeField] private TMP_Text m_serverNameText;
        [SerializeField] private ServerSelectionDropdown m_serverSelectionDropdown;

        private readonly List<Button> m_buttons = new List<Button>();
        private IStartUpService m_startUpService;

        [Inject]
        private void Construct(IStartUpService startUpService)
        {
            m_startUpService = startUpService;
        }

        private void Awake()
        {
            m_avatarSelectionScreen.OnValidAccountsChanged += ShowAccounts;
        }

        /// <summary>
        /// The page lists the chosen server's accounts whenever it shows: choosing the server
        /// again fills the list.
        /// </summary>
        private void OnEnable()
        {
            if (m_serverSelectionDropdown.SelectedServer != null)
            {
                m_serverSelectionDropdown.SelectedServer = m_serverSelectionDropdown.SelectedServer;
            }
        }

        private void Start()
        {
            var details = m_startUpService.TakeSessionDetails();
            if (details != null)
            {
                m_avatarSelectionScreen.TryRestoreSession(details);
            }
        }

        private void OnDestroy()
        {
            m_avatarSelectionScreen.OnValidAccountsChanged -= ShowAccounts;
        }

        /// <summary>
        /// No accounts and no server name clear the list.
        /// </summary>
        private void ShowAccounts(IEnumerable<SignInRecord> accounts, string serverName)
        {
            m_buttons.ForEach(button => Destroy(button.gameObject));
            m_buttons.Clear();
            m_serverNameText.text = serverName ?? string.Empty;
            foreach (var account in accounts ?? Enumerable.Empty<SignInRecord>())
            {
                var button = Instantiate(m_accountButtonTemplate, m_accountButtonsParent);
                button.name = account.AccountName;
                button.GetComponentInChildren<TMP_Text>().text = account.AccountName;
                button.onClick.AddListener(() => m_avatarSelectionScreen.ExistingAccountSelected(account));
                m_buttons.Add(button);
            }
        }
    }
}
