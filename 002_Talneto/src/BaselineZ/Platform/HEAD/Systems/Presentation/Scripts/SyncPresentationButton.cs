/*
 * Drives a sync button's text, icon, color, spin and clickability from the presentation service's
 * sync state. It shows the disconnected look when the lobby drops or the device has no internet
 * reachability. Awake fetches the services, applies the current state and subscribes, and
 * OnDestroy removes the same handlers. A click saves the presentation to the cloud only when the
 * network is reachable.
 */
#nullable enable
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using Talneto.BaselineZPlatform.UIAssets.Scripts;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
	public class SyncPresentationButton: MonoBehaviour
	{
		
		[Header("UI References")]
		public Button SyncButton;
		public TMP_Text Text;
		public Image Icon;
		public Rotator Rotator;
		
		[Header("Synchronization info")]
		public SyncInfo NotSyncedInfo;
		public SyncInfo SyncingInfo;
		public SyncInfo SyncedInfo;
		public SyncInfo DisconnectedInfo;
		
		private IPresentationSetupService m_presentationService;
		private INetworkLobbyCallbacks m_networkCallbacks;
		private SyncState m_currentState;

		private void Awake()
		{
			m_presentationService = ServiceContainer.Instance.GetService<IPresentationSetupService>();
			m_networkCallbacks = ServiceContainer.Instance.GetService<INetworkLobbyCallbacks>();
			
			ChangeSyncState(m_presentationService.SyncState);
			m_presentationService.SyncStateChanged += ChangeSyncState;
			m_networkCallbacks.LobbyConnected += OnConnected;
			m_networkCallbacks.LobbyDisconnected += OnDisconnect;
			SyncButton.onClick.AddListener(OnButtonClicked);
		}

		/// <summary>
		/// Runs after Awake, so both services are already set; re-enabling reads the service state
		/// again instead of keeping what was shown while the object was disabled.
		/// </summary>
		private void OnEnable()
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				ChangeSyncState(SyncState.Disconnected);
			}
			else
			{
				OnConnected();
			}
		}

		private void OnDestroy()
		{
			m_presentationService.SyncStateChanged -= ChangeSyncState;
			m_networkCallbacks.LobbyConnected -= OnConnected;
			m_networkCallbacks.LobbyDisconnected -= OnDisconnect;
			SyncButton.onClick.RemoveListener(OnButtonClicked);
		}
		
		private void OnConnected()
		{
			ChangeSyncState(m_presentationService.SyncState);
		}
		
		private void OnDisconnect(DisconnectCause obj)
		{
			ChangeSyncState(SyncState.Disconnected);
		}

		private void OnButtonClicked()
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				ChangeSyncState(SyncState.Disconnected);
				return;
			}
			
			m_presentationService.SaveToCloud();
		}

		/// <summary>
		/// The previous state's info is applied before the new one, so once both calls finish every
		/// field shows the new state's values.
		/// </summary>
		private void ChangeSyncState(SyncState syncState)
		{
			SetSyncState(GetSyncInfo(m_currentState));
			
			m_currentState = syncState;
			
			SetSyncState(GetSyncInfo(syncState));
		}

		private void SetSyncState(SyncInfo syncInfo)
		{
			Text.text = syncInfo.ShowText;
			Icon.sprite = syncInfo.Icon;
			Icon.color = Text.color = syncInfo.TextAndIconColor;
			SyncButton.interactable = syncInfo.IsButtonClickable;
			
			Rotator.enabled = syncInfo.RotateIcon;

			// A stopped rotator would leave the icon at whatever angle it had reached, so states
			// without rotation snap it back upright.
			if (!syncInfo.RotateIcon)
			{
				Icon.transform.localRotation = Quaternion.identity;
			}
		}

		/// <summary>
		/// Any state other than the three named ones, Disconnected included, maps to
		/// DisconnectedInfo.
		/// </summary>
		private SyncInfo GetSyncInfo(SyncState syncState) => syncState switch
		{
			SyncState.NotSynced => NotSyncedInfo,
			SyncState.Syncning => SyncingInfo,
			SyncState.Synced => SyncedInfo,
			_ => DisconnectedInfo
		};
	}
}
