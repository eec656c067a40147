// Stand-in for Photon PUN 2 (Exit Games): PhotonNetwork over a plain in-process game server — connect, lobby,
// rooms with the local player as master client, network instantiation, RPCs, events and the state of views,
// shared with the remote clients (RemoteClient) that the host feeds.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Photon.Realtime;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Photon.Pun
{
    /// <summary>
    /// The client and, behind it, the game server, both in this process. Operations that go to the
    /// server change NetworkClientState at once and complete on later frames, one step a frame,
    /// driven by a hidden object's Update (made on first use); their callbacks fire at the step that
    /// completes them. Offline mode has no server: its operations complete at once. The local player is
    /// the master client of every room it joins; other players are remote clients that join its room
    /// and leave it when the local player does.
    /// </summary>
    public static class PhotonNetwork
    {
        private const int MaxViewIds = 1000;

        private static ClientState s_state = ClientState.PeerCreated;
        private static bool s_offlineMode;
        private static bool s_inLobby;
        private static TypedLobby s_lobby = TypedLobby.Default;
        private static Room s_room;
        private static PhotonHandler s_handler;
        private static readonly Queue<(int frame, Action step)> s_steps = new Queue<(int, Action)>();
        private static readonly List<(int frame, Action message)> s_fromServer = new List<(int, Action)>();
        private static readonly List<object> s_targets = new List<object>();
        private static readonly Dictionary<int, PhotonView> s_views = new Dictionary<int, PhotonView>();
        private static readonly Dictionary<int, int> s_lastSubId = new Dictionary<int, int>();
        private static readonly Dictionary<string, Room> s_rooms = new Dictionary<string, Room>();
        private static readonly Stopwatch s_serverClock = Stopwatch.StartNew();

        public static Player LocalPlayer { get; } = new Player(true);

        /// <summary>Where Instantiate gets its objects; by default a DefaultPool that the host fills with Register.</summary>
        public static IPunPrefabPool PrefabPool { get; set; } = new DefaultPool();

        public static AuthenticationValues AuthValues { get; set; }

        public static LoadBalancingClient NetworkingClient { get; } = new LoadBalancingClient();

        public static string NickName
        {
            get => LocalPlayer.NickName;
            set => LocalPlayer.NickName = value;
        }

        #region State

        public static ClientState NetworkClientState
            => s_offlineMode ? (s_room != null ? ClientState.Joined : ClientState.ConnectedToMasterServer) : s_state;

        public static bool IsConnected => s_offlineMode || (s_state != ClientState.PeerCreated && s_state != ClientState.Disconnected);

        /// <summary>True when operations can be sent: on the master server, in a lobby or in a room.</summary>
        public static bool IsConnectedAndReady
            => NetworkClientState == ClientState.ConnectedToMasterServer || NetworkClientState == ClientState.JoinedLobby || NetworkClientState == ClientState.Joined;

        public static bool InLobby => !s_offlineMode && s_inLobby;

        public static bool InRoom => NetworkClientState == ClientState.Joined;

        public static Room CurrentRoom => s_room;

        public static bool IsMasterClient => s_offlineMode || (s_room != null && s_room.MasterClientId == LocalPlayer.ActorNumber);

        public static Player MasterClient => s_offlineMode && s_room == null ? LocalPlayer : s_room?.GetPlayer(s_room.MasterClientId);

        public static Player[] PlayerList => s_room == null ? new Player[0] : s_room.Players.Values.OrderBy(p => p.ActorNumber).ToArray();

        /// <summary>
        /// Offline mode needs no server: turning it on (only while disconnected) makes the client ready
        /// at once and raises OnConnectedToMaster; turning it off leaves the offline room.
        /// </summary>
        public static bool OfflineMode
        {
            get => s_offlineMode;
            set
            {
                if (value == s_offlineMode) return;
                if (value && IsConnected)
                {
                    Debug.LogError("Can't start OFFLINE mode while connected!");
                    return;
                }
                if (value)
                {
                    s_offlineMode = true;
                    Raise<IConnectionCallbacks>(c => c.OnConnectedToMaster());
                    return;
                }
                bool wasInRoom = s_room != null;
                if (wasInRoom) LeaveRoomNow(false);
                s_offlineMode = false;
                if (wasInRoom) Raise<IMatchmakingCallbacks>(c => c.OnLeftRoom());
            }
        }

        #endregion

        #region Operations

        public static bool ConnectUsingSettings()
        {
            if (s_offlineMode)
            {
                Debug.LogWarning("ConnectUsingSettings() turned the offline mode off.");
                OfflineMode = false;
            }
            if (s_state != ClientState.PeerCreated && s_state != ClientState.Disconnected)
            {
                Debug.LogWarning($"ConnectUsingSettings() failed: can only connect while disconnected. State: {s_state}");
                return false;
            }
            s_state = ClientState.ConnectingToNameServer;
            Step(() =>
            {
                s_state = ClientState.Authenticating;
                Raise<IConnectionCallbacks>(c => c.OnConnected());
            });
            Step(() =>
            {
                AuthValues = AuthValues ?? new AuthenticationValues();
                if (string.IsNullOrEmpty(AuthValues.UserId)) AuthValues.UserId = Guid.NewGuid().ToString();
                LocalPlayer.UserId = AuthValues.UserId;
                s_state = ClientState.ConnectingToMasterServer;
            });
            Step(() =>
            {
                s_state = ClientState.ConnectedToMasterServer;
                Raise<IConnectionCallbacks>(c => c.OnConnectedToMaster());
            });
            return true;
        }

        /// <summary>Joins the lobby; OnJoinedLobby follows and then OnRoomListUpdate with the rooms listed in it.</summary>
        public static bool JoinLobby(TypedLobby typedLobby = null)
        {
            if (s_offlineMode)
            {
                Debug.LogError("JoinLobby() failed: offline mode has no lobbies.");
                return false;
            }
            if (s_state != ClientState.ConnectedToMasterServer)
            {
                Debug.LogError($"JoinLobby() failed: only possible on the master server, outside a lobby. State: {s_state}");
                return false;
            }
            s_lobby = typedLobby ?? TypedLobby.Default;
            s_state = ClientState.JoiningLobby;
            Step(() =>
            {
                s_inLobby = true;
                s_state = ClientState.JoinedLobby;
                Raise<ILobbyCallbacks>(c => c.OnJoinedLobby());
                var list = s_rooms.Values.Where(r => r.IsVisible && r.Lobby.SameAs(s_lobby)).Select(r => r.Listing(false)).ToList();
                Raise<ILobbyCallbacks>(c => c.OnRoomListUpdate(list));
            });
            return true;
        }

        /// <summary>
        /// Joins the named room, creating it (with the options, in the lobby) if the server has none.
        /// The master server answers on the next frame: OnJoinRoomFailed when the room is closed or
        /// full; else the client moves to the game server and, two frames later, OnCreatedRoom (when
        /// made) and OnJoinedRoom. Offline, the offline room is made at once.
        /// </summary>
        public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers = null)
        {
            if (string.IsNullOrEmpty(roomName))
            {
                Debug.LogError("JoinOrCreateRoom failed: a room name is required.");
                return false;
            }
            if (s_offlineMode)
            {
                if (s_room != null)
                {
                    Debug.LogError("JoinOrCreateRoom failed: already in the offline room.");
                    return false;
                }
                EnterRoom(new Room(roomName, roomOptions, typedLobby, expectedUsers), true);
                return true;
            }
            if (s_state != ClientState.ConnectedToMasterServer && s_state != ClientState.JoinedLobby)
            {
                Debug.LogError($"JoinOrCreateRoom failed: only possible on the master server or in a lobby. State: {s_state}");
                return false;
            }
            var lobby = typedLobby ?? s_lobby;
            s_state = ClientState.Joining;
            Step(() =>
            {
                var error = s_rooms.TryGetValue(roomName, out var existing) ? existing.JoinError(LocalPlayer.UserId) : null;
                if (error != null)
                {
                    s_state = s_inLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMasterServer;
                    Raise<IMatchmakingCallbacks>(c => c.OnJoinRoomFailed(error.Value.code, error.Value.message));
                    return;
                }
                s_state = ClientState.DisconnectingFromMasterServer;
                Step(() => s_state = ClientState.ConnectingToGameServer);
                Step(() =>
                {
                    bool created = !s_rooms.TryGetValue(roomName, out var room);
                    if (created) s_rooms[roomName] = room = new Room(roomName, roomOptions, lobby, expectedUsers);
                    EnterRoom(room, created);
                });
                LeaveLobbyNow();
            });
            return true;
        }

        /// <summary>
        /// Leaves the room: OnLeftRoom on the next frame (the objects this client instantiated are
        /// destroyed first), then back on the master server two frames later with OnConnectedToMaster.
        /// </summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (s_offlineMode)
            {
                if (s_room == null)
                {
                    Debug.LogWarning("LeaveRoom() failed: not in the offline room.");
                    return false;
                }
                LeaveRoomNow(false);
                Raise<IMatchmakingCallbacks>(c => c.OnLeftRoom());
                Raise<IConnectionCallbacks>(c => c.OnConnectedToMaster());
                return true;
            }
            if (s_state != ClientState.Joined)
            {
                Debug.LogWarning($"LeaveRoom() failed: not in a room. State: {s_state}");
                return false;
            }
            s_state = ClientState.Leaving;
            Step(() =>
            {
                LeaveRoomNow(becomeInactive);
                s_state = ClientState.DisconnectingFromGameServer;
                Raise<IMatchmakingCallbacks>(c => c.OnLeftRoom());
            });
            Step(() => s_state = ClientState.ConnectingToMasterServer);
            Step(() =>
            {
                s_state = ClientState.ConnectedToMasterServer;
                Raise<IConnectionCallbacks>(c => c.OnConnectedToMaster());
            });
            return true;
        }

        /// <summary>
        /// Drops any operation under way and disconnects on the next frame: a room still joined is left
        /// (OnLeftRoom), then OnDisconnected. Offline, the offline mode ends at once the same way.
        /// </summary>
        public static void Disconnect()
        {
            if (s_offlineMode)
            {
                bool wasInRoom = s_room != null;
                if (wasInRoom) LeaveRoomNow(false);
                s_offlineMode = false;
                s_state = ClientState.Disconnected;
                if (wasInRoom) Raise<IMatchmakingCallbacks>(c => c.OnLeftRoom());
                Raise<IConnectionCallbacks>(c => c.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
                return;
            }
            if (s_state == ClientState.PeerCreated || s_state == ClientState.Disconnected) return;
            s_state = ClientState.Disconnecting;
            DropConnection(DisconnectCause.DisconnectByClientLogic);
        }

        /// <summary>The connection is lost: as Disconnect, with the cause ClientTimeout.</summary>
        internal static void LoseConnection()
        {
            if (s_offlineMode || s_state == ClientState.PeerCreated || s_state == ClientState.Disconnected) return;
            DropConnection(DisconnectCause.ClientTimeout);
        }

        private static void DropConnection(DisconnectCause cause)
        {
            s_steps.Clear();
            Step(() =>
            {
                bool wasInRoom = s_room != null;
                if (wasInRoom) LeaveRoomNow(false);
                s_inLobby = false;
                s_state = ClientState.Disconnected;
                if (wasInRoom) Raise<IMatchmakingCallbacks>(c => c.OnLeftRoom());
                Raise<IConnectionCallbacks>(c => c.OnDisconnected(cause));
            });
        }

        private static void EnterRoom(Room room, bool created)
        {
            room.Add(LocalPlayer);
            s_room = room;
            if (!s_offlineMode) s_state = ClientState.Joined;
            if (created) Raise<IMatchmakingCallbacks>(c => c.OnCreatedRoom());
            Raise<IMatchmakingCallbacks>(c => c.OnJoinedRoom());
        }

        /// <summary>Destroys what this client instantiated, as PUN does on leaving, and takes the player out of the room.</summary>
        private static void LeaveRoomNow(bool becomeInactive)
        {
            foreach (var root in s_views.Values.Where(v => v != null && v.InstantiatedRoot != null).Select(v => v.InstantiatedRoot).Distinct().ToList())
            {
                RemoveInstance(root);
            }
            s_fromServer.Clear();
            foreach (var remote in Remotes) s_room.Remove(remote.Player, false, Time.unscaledTime);
            s_room.Remove(LocalPlayer, becomeInactive, Time.unscaledTime);
            s_room = null;
        }

        private static void LeaveLobbyNow()
        {
            if (!s_inLobby) return;
            s_inLobby = false;
            Raise<ILobbyCallbacks>(c => c.OnLeftLobby());
        }

        #endregion

        #region Instantiate

        /// <summary>
        /// Makes the prefab through PrefabPool for everyone in the room, owned by the local player: its
        /// PhotonViews get view ids and the data, then it is activated and OnPhotonInstantiate is called
        /// on the scripts of its root. Null (with an error) outside a room or for an unknown prefab.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (!InRoom)
            {
                Debug.LogError($"Failed to Instantiate prefab: {prefabName}. Client should be in a room. State: {NetworkClientState}");
                return null;
            }
            return NetworkInstantiate(prefabName, position, rotation, data, LocalPlayer.ActorNumber, LocalPlayer);
        }

        /// <summary>As Instantiate, but the object belongs to the room (controlled by the master client); master client only.</summary>
        public static GameObject InstantiateRoomObject(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (!InRoom || !IsMasterClient)
            {
                Debug.LogError($"Failed to InstantiateRoomObject prefab: {prefabName}. Client is not the master client of a room.");
                return null;
            }
            return NetworkInstantiate(prefabName, position, rotation, data, 0, LocalPlayer);
        }

        internal static GameObject NetworkInstantiate(string prefabName, Vector3 position, Quaternion rotation, object[] data, int creator, Player sender)
        {
            var go = PrefabPool.Instantiate(prefabName, position, rotation);
            if (go == null) return null;
            var views = go.GetComponentsInChildren<PhotonView>(true);
            if (views.Length == 0)
            {
                Debug.LogError($"Failed to instantiate prefab: {prefabName}. It has no PhotonView.");
                PrefabPool.Destroy(go);
                return null;
            }
            foreach (var view in views)
            {
                view.SetUp(AllocateViewId(creator), creator, data, go);
            }
            go.SetActive(true);
            var info = new PhotonMessageInfo(sender, ServerTimestamp, views[0]);
            foreach (var callback in go.GetComponents<IPunInstantiateMagicCallback>())
            {
                try
                {
                    callback.OnPhotonInstantiate(info);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return go;
        }

        /// <summary>Removes a network-instantiated object for everyone; only its controller or the master client may.</summary>
        public static void Destroy(GameObject targetGo)
        {
            var view = targetGo == null ? null : targetGo.GetComponent<PhotonView>();
            if (view == null)
            {
                Debug.LogError($"Failed to network-destroy {(targetGo == null ? "null" : targetGo.name)}: it has no PhotonView.");
                return;
            }
            Destroy(view);
        }

        public static void Destroy(PhotonView targetView)
        {
            if (targetView == null) return;
            if (targetView.InstantiatedRoot == null)
            {
                Debug.LogError($"Failed to network-destroy {targetView.name}: only objects made by PhotonNetwork.Instantiate can be.");
                return;
            }
            if (!targetView.IsMine && !IsMasterClient)
            {
                Debug.LogError($"Failed to network-destroy {targetView.name}: only its controller or the master client may.");
                return;
            }
            RemoveInstance(targetView.InstantiatedRoot);
        }

        /// <summary>Removes what the player instantiated, as the server does when a player leaves.</summary>
        internal static void RemovePlayerObjects(int actorNumber)
        {
            foreach (var root in s_views.Values.Where(v => v != null && v.InstantiatedRoot != null && v.CreatorActorNr == actorNumber).Select(v => v.InstantiatedRoot).Distinct().ToList())
            {
                RemoveInstance(root);
            }
        }

        private static void RemoveInstance(GameObject root)
        {
            foreach (var view in root.GetComponentsInChildren<PhotonView>(true)) view.ViewID = 0;
            PrefabPool.Destroy(root);
        }

        /// <summary>The next free view id of the player's range (actor * 1000 + 1..999; 0 is the room's).</summary>
        private static int AllocateViewId(int actorNumber)
        {
            s_lastSubId.TryGetValue(actorNumber, out var last);
            for (int i = 1; i < MaxViewIds; i++)
            {
                int sub = (last + i - 1) % (MaxViewIds - 1) + 1;
                int id = actorNumber * MaxViewIds + sub;
                if (s_views.TryGetValue(id, out var used) && used != null) continue;
                s_lastSubId[actorNumber] = sub;
                return id;
            }
            throw new InvalidOperationException($"AllocateViewID() failed: all {MaxViewIds - 1} view ids of actor {actorNumber} are in use.");
        }

        #endregion

        #region Views and RPCs

        internal static void RegisterView(PhotonView view)
        {
            if (s_views.TryGetValue(view.ViewID, out var other) && other != null && !ReferenceEquals(other, view))
            {
                Debug.LogError($"PhotonView ID duplicate found: {view.ViewID}. New: {view.name} old: {other.name}.");
            }
            s_views[view.ViewID] = view;
        }

        internal static void UnregisterView(PhotonView view, int viewId)
        {
            if (s_views.TryGetValue(viewId, out var registered) && ReferenceEquals(registered, view)) s_views.Remove(viewId);
        }

        internal static PhotonView FindView(int viewId) => s_views.TryGetValue(viewId, out var view) && view != null ? view : null;

        /// <summary>
        /// Sends an RPC. On the local client: All and AllBuffered run at once, the ViaServer targets when
        /// the server echoes them on the next frame (at once offline), MasterClient at once. Every target
        /// but MasterClient also reaches the remote clients. Buffering keeps nothing.
        /// </summary>
        internal static void Rpc(PhotonView view, string methodName, RpcTarget target, Player player, object[] parameters)
        {
            if (!IsConnected)
            {
                Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
                return;
            }
            if (!InRoom)
            {
                Debug.LogWarning($"RPCs can only be sent in rooms. Call of \"{methodName}\" is dropped.");
                return;
            }
            if (view.ViewID == 0)
            {
                Debug.LogError($"Illegal view ID:0 method: {methodName} GO:{view.name}");
                return;
            }
            parameters = parameters ?? new object[0];
            var sender = LocalPlayer;
            if (player != null)
            {
                if (player.IsLocal) view.ExecuteRpc(methodName, parameters, sender);
                player.Remote?.Rpcs.Add((view.ViewID, methodName, parameters));
                return;
            }
            if (target != RpcTarget.MasterClient)
            {
                foreach (var remote in Remotes) remote.Rpcs.Add((view.ViewID, methodName, parameters));
            }
            switch (target)
            {
                case RpcTarget.All:
                case RpcTarget.AllBuffered:
                    view.ExecuteRpc(methodName, parameters, sender);
                    break;
                case RpcTarget.AllViaServer:
                case RpcTarget.AllBufferedViaServer:
                    FromServer(() => view.ExecuteRpc(methodName, parameters, sender));
                    break;
                case RpcTarget.MasterClient:
                    if (IsMasterClient) view.ExecuteRpc(methodName, parameters, sender);
                    break;
            }
        }

        /// <summary>Raises an event: the remote clients keep it, the local client gets it on the next frame if a receiver.</summary>
        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, ExitGames.Client.Photon.SendOptions sendOptions)
        {
            if (!InRoom)
            {
                Debug.LogWarning($"RaiseEvent({eventCode}) failed: not in a room.");
                return false;
            }
            var receivers = (raiseEventOptions ?? RaiseEventOptions.Default).Receivers;
            var data = new ExitGames.Client.Photon.EventData { Code = eventCode, CustomData = eventContent, Sender = LocalPlayer.ActorNumber };
            if (receivers != ReceiverGroup.MasterClient)
            {
                foreach (var remote in Remotes) remote.Events.Add(data);
            }
            if (receivers != ReceiverGroup.Others) FromServer(() => Raise<IOnEventCallback>(c => c.OnEvent(data)));
            return true;
        }

        /// <summary>The clients of the other players in the room.</summary>
        internal static List<RemoteClient> Remotes
            => s_room == null ? new List<RemoteClient>() : s_room.Players.Values.Where(p => p.Remote != null).Select(p => p.Remote).ToList();

        /// <summary>The server's clock in milliseconds.</summary>
        internal static int ServerTimestamp => (int)s_serverClock.ElapsedMilliseconds;

        #endregion

        #region Callbacks

        public static void AddCallbackTarget(object target)
        {
            if (target != null && !s_targets.Contains(target)) s_targets.Add(target);
        }

        public static void RemoveCallbackTarget(object target) => s_targets.Remove(target);

        /// <summary>Calls the callback on every registered target of that kind; an exception is logged and the rest still run.</summary>
        internal static void Raise<T>(Action<T> callback) where T : class
        {
            foreach (var target in s_targets.ToList())
            {
                if (!(target is T typed) || !s_targets.Contains(target)) continue;
                if (target is UnityEngine.Object o && o == null) continue;
                try
                {
                    callback(typed);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        #endregion

        #region Service

        /// <summary>Queues a step of an operation; the steps run one a frame, from the frame after they were queued.</summary>
        private static void Step(Action step)
        {
            EnsureHandler();
            s_steps.Enqueue((Time.frameCount, step));
        }

        /// <summary>A message from the server to this client: delivered on the next frame, or at once offline.</summary>
        internal static void FromServer(Action message)
        {
            if (s_offlineMode)
            {
                message();
                return;
            }
            EnsureHandler();
            s_fromServer.Add((Time.frameCount, message));
        }

        private static void EnsureHandler()
        {
            if (s_handler != null) return;
            var go = new GameObject("PhotonMono") { hideFlags = HideFlags.HideInHierarchy };
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_handler = go.AddComponent<PhotonHandler>();
        }

        /// <summary>
        /// One frame of the client and server: the next operation step, the due messages, the state of
        /// the local client's views for the remote clients, and rooms left empty too long.
        /// </summary>
        internal static void Service()
        {
            int frame = Time.frameCount;
            if (s_steps.Count > 0 && s_steps.Peek().frame < frame) s_steps.Dequeue().step();
            SendViewStates();

            var due = s_fromServer.Where(m => m.frame < frame).ToList();
            s_fromServer.RemoveAll(m => m.frame < frame);
            foreach (var message in due)
            {
                try
                {
                    message.message();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            var expired = s_rooms.Values.Where(r => r.PlayerCount == 0 && r.RemoveAt <= Time.unscaledTime).ToList();
            foreach (var room in expired) s_rooms.Remove(room.Name);
            var gone = expired.Where(r => r.IsVisible && r.Lobby.SameAs(s_lobby)).Select(r => r.Listing(true)).ToList();
            if (InLobby && gone.Count > 0) Raise<ILobbyCallbacks>(c => c.OnRoomListUpdate(gone));
        }

        /// <summary>Sends the state of the views this client controls, as their IPunObservable scripts write it, to the remote clients.</summary>
        private static void SendViewStates()
        {
            var remotes = Remotes;
            if (remotes.Count == 0) return;
            foreach (var view in s_views.Values.Where(v => v != null && v.IsMine).ToList())
            {
                var stream = new PhotonStream(true, null);
                var info = new PhotonMessageInfo(LocalPlayer, ServerTimestamp, view);
                foreach (var observed in view.GetComponents<IPunObservable>()) observed.OnPhotonSerializeView(stream, info);
                if (stream.Count == 0) continue;
                foreach (var remote in remotes) remote.Receive(view.ViewID, stream.ToArray());
            }
        }

        #endregion
    }

    /// <summary>The hidden object whose Update, called by the player loop each frame, serves PhotonNetwork.</summary>
    internal sealed class PhotonHandler : MonoBehaviour
    {
        private void Update() => PhotonNetwork.Service();
    }
}
