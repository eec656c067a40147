/*
 * Shares UI locks between networked Photon players, mapping each UI element ID to the actor that
 * holds it. Local block and unblock calls change the dictionary, write the state into the session
 * DTO and broadcast a command with actor number, element ID and interactable flag. Commands from
 * other actors arrive through OnCommandRecieved, are applied on the main thread and raise
 * UIBlockChanged. Locks of a departing player, or all locks on project close, are released the
 * same way. Convert and ConvertBack move the dictionary in and out of BlockUIServiceDto for
 * session metadata.
 */
using Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization;
using Talneto.BaselineZ.Platform.Core.Utils;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Photon.Pun;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// One lock: ActorNumber is the holder, and Interactable is false while locked and true in
    /// release messages.
    /// </summary>
    [Serializable]
    public class UIBlockConfiguration
    {
        public int ActorNumber;
        public string ID;
        public bool Interactable;
    }

    public class UIBlockService : IUIBLockService, IPhotonSerializationHandler, IIDProvider
    {
        /// <summary>
        /// A key that is present means the element is locked; IsUIInteractable only checks for its
        /// absence.
        /// </summary>
        private Dictionary<string, UIBlockConfiguration> m_blockedUI = new Dictionary<string, UIBlockConfiguration>();
        private ISessionService m_sessionService;
        private IGenericCommandDataService m_genericCommandDataService;
        private IUnityThreadHelperService m_unityThreadHelperService;
        private IPlayerService m_playerService;

        public event Action<UIBlockConfiguration> UIBlockChanged;

        public int ProjectCloseCallbackIndex => 0;

        public UIBlockService(ISessionService sessionService,
                              IGenericCommandDataService genericCommandDataService,
                              IUnityThreadHelperService unityThreadHelperService,
                              IPlayerService playerService)
        {
            m_sessionService = sessionService;
            m_genericCommandDataService = genericCommandDataService;
            m_unityThreadHelperService = unityThreadHelperService;
            m_playerService = playerService;

            // The handler is registered under the same ID that SerializeAndSend uses as command
            // ID, so commands sent with that ID reach OnCommandRecieved.
            m_genericCommandDataService.RegisterHandler<string, int, string, bool>(ProvideID(), OnCommandRecieved);
            m_playerService.NetworkedPlayerLeft += OnRemotePlayerLeft;
        }

        public void BlockUIForOtherUsers(string id)
        {
            // Locks only an element nobody holds; if another actor holds it, nothing changes and
            // nothing is sent. UIBlockChanged is not raised for local changes.
            if (IsUIInteractable(id))
            {
                m_blockedUI.Add(id, new UIBlockConfiguration()
                {
                    ActorNumber = PhotonNetwork.LocalPlayer.ActorNumber,
                    ID = id,
                    Interactable = false
                });

                SerializeAndSend(id, false);
            }
        }

        public void UnblockUIForOtherUsers(string id)
        {
            // Removes the lock whichever actor holds it and broadcasts the release.
            if (!IsUIInteractable(id))
            {
                m_blockedUI.Remove(id);

                SerializeAndSend(id, true);
            }
        }

        public bool IsThisUserControllingUI(string id)
        {
            return m_blockedUI.TryGetValue(id, out UIBlockConfiguration block) && block.ActorNumber == PhotonNetwork.LocalPlayer.ActorNumber;
        }

        public bool IsUIInteractable(string id)
        {
            return !m_blockedUI.ContainsKey(id);
        }

        private void SerializeAndSend(string id, bool interactable)
        {
            m_sessionService.WriteServiceDto(this);
            m_genericCommandDataService.SendData(ProvideID(), ProvideID(), PhotonNetwork.LocalPlayer.ActorNumber, id, interactable);
        }

        // recieve from networking here
        private void OnCommandRecieved(string commandID, int actorNumber, string uiID, bool interactable)
        {
            // Commands echoed from this client are ignored, since the local dictionary already
            // changed when they were sent.
            if (actorNumber != PhotonNetwork.LocalPlayer.ActorNumber)
            {
                ApplyBlockForThisUser(new UIBlockConfiguration() { ActorNumber = actorNumber, ID = uiID, Interactable = interactable });
            }
        }

        private void ApplyBlockForThisUser(UIBlockConfiguration configuration)
        {
            m_unityThreadHelperService.EnsureMainThread(() => 
            {
                // Acts only when the message changes the state; a lock for an already locked
                // element, or a release for a free one, is dropped without an event.
                if (IsUIInteractable(configuration.ID) != configuration.Interactable)
                {
                    // The outer check means a release here always meets a locked element and a
                    // lock a free one, so neither Remove nor Add sees the wrong state.
                    if (configuration.Interactable && !IsUIInteractable(configuration.ID))
                    {
                        m_blockedUI.Remove(configuration.ID);
                    }
                    else
                    {
                        m_blockedUI.Add(configuration.ID, configuration);
                    }
                    UIBlockChanged?.Invoke(configuration);
                }
            });
        }

        // recievie on server metadata
        [Serializable]
        public class BlockUIServiceDto : IDto
        {
            public List<UIBlockConfiguration> BlockedUI;
        }

        private void OnRemotePlayerLeft(PlayerModel remotePlayer)
        {
            // Releases every lock held by the departed actor. The locks are copied first, since on
            // the main thread ApplyBlockForThisUser removes them at once.
            foreach (var block in m_blockedUI.Where((x) => { return x.Value.ActorNumber == remotePlayer.ActorNumber; }).ToList())
            {
                block.Value.Interactable = true;
                ApplyBlockForThisUser(block.Value);
            }

            // Only the master client rewrites the session DTO after a departure.
            if (PhotonNetwork.IsMasterClient)
            {
                m_sessionService.WriteServiceDto(this);
            }
        }

        public void OnProjectClose()
        {
            // Releases every lock, so none is left for the next project. The locks are copied
            // first, since on the main thread ApplyBlockForThisUser removes them at once.
            foreach (var block in m_blockedUI.ToList())
            {
                block.Value.Interactable = true;
                ApplyBlockForThisUser(block.Value);
            }
        }

        public string ProvideID()
        {
            return "08a406b6-e7a9-4177-8e5f-9f5c1f5267dd";
        }

        public Type GetDtoType()
        {
            return typeof(BlockUIServiceDto);
        }

        /// <summary>
        /// Fills the given DTO with the current locks; dto must be a BlockUIServiceDto.
        /// </summary>
        public IDto Convert(IDto dto)
        {
            (dto as BlockUIServiceDto).BlockedUI = m_blockedUI.Values.ToList();
            return dto as BlockUIServiceDto;
        }

        public void ConvertBack(object dto)
        {
            var blockDto = dto as BlockUIServiceDto;
            // Replaces all locks at once without raising UIBlockChanged; duplicate IDs in the list
            // make ToDictionary throw.
            m_blockedUI = blockDto.BlockedUI.ToDictionary(x => x.ID);
        }
    }
}
