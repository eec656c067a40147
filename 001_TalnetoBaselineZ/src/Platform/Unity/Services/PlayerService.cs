/*
 * Creates the local networked player and builds avatars for the players handed to it.
 * CreateOwnedPlayer fetches the account's avatar, finds the member's role in the selected project,
 * and serializes a PlayerModel to JSON. That JSON is passed as Photon instantiation data for the
 * user prefab. InitNetworkPlayer takes a PhotonUser with its PlayerModel and parents it under the
 * main camera for the own player, or under Space3D for others. It then starts avatar generation,
 * records the model in ActivePlayers and raises NetworkedPlayerJoined. RemoveNetworkedPlayer
 * reverses the record. One avatar generator, found or instantiated on first use, is cached and
 * shared.
 */
using Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar;
using Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Face;
using Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Generating;

using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;

using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Utils;

using Talneto.BaselineZPlatform.Platform.Unity.Settings;
using Talneto.BaselineZPlatform.Systems.Colocation;

using Photon.Pun;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


using UnityEngine;


namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Serialized with JsonUtility, which reads public fields of a Serializable class.
    /// CreateOwnedPlayer leaves ActorNumber at -1 and IsMine false.
    /// </summary>
    [Serializable]
    public class PlayerModel
    {
        public AvatarModel AvatarModel;
        public AccountModel AccountModel;
        public ProjectMemberType MemberType;
        public ApplicationType ApplicationType;
        public int ActorNumber = -1;
        public bool IsMine;
    }

    public class PlayerService : IPlayerService
    {
        public AvatarModel AvatarData { get; set; }

        public event Action<PlayerModel> NetworkedPlayerJoined;
        public event Action<PlayerModel> NetworkedPlayerLeft;
        /// <summary>
        /// PlayerModel does not override Equals, so RemoveNetworkedPlayer only removes the exact
        /// instance that was added.
        /// </summary>
        public List<PlayerModel> ActivePlayers { get; private set; } = new List<PlayerModel>();

        /// <summary>
        /// Filled lazily by GetAvatarGenerator and reused after that.
        /// </summary>
        private Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Generating.AvatarGeneratorService m_avatarGeneratorService;

        private readonly IBaselineZCloudService m_cloudService;
        private readonly AvatarSettings m_avatarSettings;
        private readonly IProjectService m_projectService;
        private readonly ApplicationType m_applicationType;
        private readonly IColocationService m_colocationService;

        public PlayerService(IBaselineZCloudService cloudService, AvatarSettings avatarSettings,
         IProjectService projectService, ApplicationType applicationType, IColocationService colocationService)
        { 
            m_cloudService = cloudService;
            m_avatarSettings = avatarSettings;
            m_projectService = projectService;
            m_applicationType = applicationType;
            m_colocationService = colocationService;
        }

        /// <summary>
        /// First reuses any AvatarGeneratorService already in the scene, otherwise instantiates the
        /// prefab. Unity's null comparison means a destroyed cached instance is looked up again.
        /// </summary>
        public AvatarGeneratorService GetAvatarGenerator() 
        {
            if(m_avatarGeneratorService == null)
            {
                m_avatarGeneratorService = GameObject.FindFirstObjectByType<AvatarGeneratorService>();
                if (m_avatarGeneratorService == null)
                { 
                    m_avatarGeneratorService = GameObject.Instantiate(m_avatarSettings.AvatarGeneratorPrefab);
                    // Renaming drops the "(Clone)" suffix that Instantiate appends.
                    m_avatarGeneratorService.name = m_avatarSettings.AvatarGeneratorPrefab.gameObject.name;
                    
                }
            }
           
            return m_avatarGeneratorService;
        }

        /// <summary>
        /// Uses the device name when the cloud is disconnected or has no current account.
        /// </summary>
        public string GetPlayerName()
        {
            if (!m_cloudService.Connected || m_cloudService.Account?.Current == null)
            {
                return SystemInfo.deviceName;
            }
            return m_cloudService.Account.Current.Name;
        }

        /// <summary>
        /// async void, so callers cannot await completion or catch failures from the avatar fetch
        /// or the spawn.
        /// </summary>
        public async void CreateOwnedPlayer(Action<GameObject> onPlayerCreated = null)
        {
            var photonNickname = GetPlayerName();

            var avatarModel = await UpdatePlayerAvatarData();
            if (avatarModel == null)
            {
                Utils.DebugTools.LogWarning("No avatar data set on service, creating default avatar");
            }
            else {
                // The nickname replaces the avatar's name, so the serialized model carries the
                // display name.
                avatarModel.Name = photonNickname;
            }

            ProjectMemberModel member = null;
            if (avatarModel != null)
            {
                var project = m_projectService.SelectedProject;
                var participants = project?.Participants;
                // Participants are matched by avatar Id. No project, no participants or no match
                // leaves member null, and MemberType falls back to ProjectMemberType0.
                member = participants?.FirstOrDefault(x => x != null && x.Id == avatarModel.Id);
            }

            // Packing the whole model as one JSON string lets it travel as plain string
            // instantiation data.
            object[] networkData = new object[]
            {
                JsonUtility.ToJson(new PlayerModel()
                {
                    AvatarModel = avatarModel,
                    AccountModel = m_cloudService.Account?.Current,
                    ApplicationType = m_applicationType,
                    MemberType = member?.Type ?? ProjectMemberType.ProjectMemberType0
                }),
            };

            // The prefab is spawned at the origin with identity rotation. InitNetworkPlayer later
            // reparents it.
            PhotonNetwork.Instantiate(m_avatarSettings.PhotonUserPrefabLocation, Vector3.zero, Quaternion.identity, data: networkData);
        }

        /// <summary>
        /// playerModel must not be null, because the log line below reads its AvatarModel.
        /// </summary>
        public async void InitNetworkPlayer(PhotonUser player, string name, PlayerModel playerModel, bool ownAvatar)
        {
            DebugTools.Log($"Initiating player: {name}, is mine: {ownAvatar}, data : {playerModel.AvatarModel}");

            if (ownAvatar)
            {
                // worldPositionStays is false, so the prefab's local pose is kept relative to the
                // camera and the player follows it.
                player.transform.SetParent(Camera.main.transform, false);
            }
            else
            {
                //Wait until Space3D exists before parenting another user's player to it
                await UnityThreadHelperService.WaitUntil(IsInitialized, UpdatesPerSecond: 20, TimeoutSeconds: 30);
                // If the wait times out, Space3D can still be null here; the player then stays at
                // the scene root.
                player.transform.SetParent(IsInitialized() ? m_projectService.Space3D.transform : null, false);
            }


            player.transform.name = name;
            InitializePlayer(player, name, playerModel.AvatarModel, ownAvatar);

            // The avatar may still be generating when subscribers are notified, since CreateAvatar
            // reports through a callback.
            ActivePlayers.Add(playerModel);
            NetworkedPlayerJoined?.Invoke(playerModel);
        }

        public void RemoveNetworkedPlayer(PlayerModel playerModel)
        {
            ActivePlayers.Remove(playerModel);
            NetworkedPlayerLeft?.Invoke(playerModel);
        }

        private bool IsInitialized()
        {
            return m_projectService.Space3D != null;
        }

        private void InitializePlayer(PhotonUser player, string playerName, AvatarModel avatarData, bool ownAvatar)
        {
            player.name = playerName;

            CreateAvatar(playerName, avatarData, (playerAvatar) =>
            {
                if (player == null || playerAvatar == null) return; // sanity check in case the player object was destroyed in the meantime

                // The avatar keeps its local position inside AvatarContainer, but its rotation is
                // reset to face the container's forward.
                playerAvatar.transform.SetParent(player.AvatarContainer, false);
                playerAvatar.transform.localRotation = Quaternion.identity;

                SetupAvatar(player.gameObject, ownAvatar, playerAvatar, avatarData);
            });
        }

        /// <summary>
        /// Salsa is added only for other players that have avatar data. Every player, including the
        /// own one, is made visible and starts networking.
        /// </summary>
        private static void SetupAvatar(GameObject player, bool ownAvatar, AvatarReferences avatarReferences, AvatarModel avatarData)
        {
            //If not your own, add salsa.
            if (!ownAvatar && avatarData != null)
            {
                SetupSalsa(player, avatarReferences);
            }

            //Make the avatar visible and start networking
            if (player.TryGetComponent(out PhotonUser photonUserComponent))
                photonUserComponent.MakeAvatarVisibleAndStartNetworking(avatarReferences);
        }

        private static void SetupSalsa(GameObject player, AvatarReferences avatarReferences)
        {
            // Needs a SkinnedMeshRenderer on the placeholder head and an AudioSource on the player
            // root. If either is missing, only a warning is logged.
            if (avatarReferences.PlaceholderHead.TryGetComponent(out SkinnedMeshRenderer headFace) &&
                player.TryGetComponent(out AudioSource headAudioSource))
            {
                SalsaSetup.Setup(player, headAudioSource, headFace);
            }
            else
            {
                DebugTools.LogWarning("Salsa setup failed. Check if the head and audio components are setup correctly.");
            }
        }

        /// <summary>
        /// A null model or empty avatar code gives a male placeholder. The placeholder skips the
        /// body colour and head shadow setup that generated avatars receive.
        /// </summary>
        private void CreateAvatar(string playerName, AvatarModel avatarData, Action<AvatarReferences> onAvatarCreated)
        {
            var avatarGeneratorService = GetAvatarGenerator();
            if (avatarData == null || string.IsNullOrEmpty(avatarData.AvatarCode))
            {
                DebugTools.Log($"{playerName} avatar code was empty {AvatarData}");
                avatarGeneratorService.GenerateMalePlaceholder((playerAvatar) =>
                {
                    playerAvatar.name = playerName;
                    onAvatarCreated?.Invoke(playerAvatar);
                }); 
                return;
            }
        
            avatarGeneratorService.GenerateAvatar(avatarData, (playerAvatar) =>
            {
                playerAvatar.name = playerName;
                SetBodyColor(avatarData, playerAvatar);
                SetupHeadRenderer(playerAvatar);
                onAvatarCreated?.Invoke(playerAvatar);

            }, isAsync: true);
        }

        private void SetupHeadRenderer(AvatarReferences playerAvatar)
        {
            // The head must carry a SkinnedMeshRenderer. GetComponent otherwise returns null and
            // the next line throws.
            Renderer headRenderer = playerAvatar.PlaceholderHead.GetComponent<SkinnedMeshRenderer>();
            headRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            headRenderer.receiveShadows = false;
        }

        private void SetBodyColor(AvatarModel avatarData, AvatarReferences playerAvatar)
        {
            if (avatarData.ClothingColor != null)
            {
                // Reading Renderer.material gives this renderer its own material instance, so the
                // colour change affects only this avatar.
                var material = playerAvatar.Body.GetComponent<SkinnedMeshRenderer>().material;
                material.color = avatarData.ClothingColor.ToColor();
                playerAvatar.Body.GetComponent<SkinnedMeshRenderer>().material = material;
            }
        }

        /// <summary>
        /// AvatarData is replaced only on a non-null result, so a failed lookup keeps the
        /// previously cached avatar. CheckBodyRandomColor runs before caching.
        /// </summary>
        public async Task<AvatarModel> UpdatePlayerAvatarData()
        {
            // A missing cloud service or account gives no avatar (null) rather than a null task.
            var avatarData = await (m_cloudService?.Account?.GetAvatar() ?? Task.FromResult<AvatarModel>(null));

            if (avatarData != null)
            {
                avatarData.CheckBodyRandomColor();
                AvatarData = avatarData;
            }
            return avatarData;
        }
    }
}
