// Stand-in for Photon Realtime (Exit Games): client states, lobbies, room options, rooms, players and the callback interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public enum ClientState
    {
        PeerCreated,
        Authenticating,
        JoiningLobby,
        JoinedLobby,
        DisconnectingFromMasterServer,
        ConnectingToGameServer,
        Joining,
        Joined,
        Leaving,
        DisconnectingFromGameServer,
        ConnectingToMasterServer,
        Disconnecting,
        Disconnected,
        ConnectedToMasterServer,
        ConnectingToNameServer
    }

    public enum DisconnectCause
    {
        None,
        ExceptionOnConnect,
        Exception,
        ServerTimeout,
        ClientTimeout,
        DisconnectByServerLogic,
        DisconnectByServerReasonUnknown,
        InvalidAuthentication,
        CustomAuthenticationFailed,
        AuthenticationTicketExpired,
        MaxCcuReached,
        InvalidRegion,
        OperationNotAllowedInCurrentState,
        DisconnectByClientLogic,
        DisconnectByOperationLimit,
        DisconnectByDisconnectMessage,
        ApplicationQuit
    }

    public enum LobbyType { Default = 0, SqlLobby = 2, AsyncRandomLobby = 3 }

    public class TypedLobby
    {
        /// <summary>The lobby that rooms go to when none is named.</summary>
        public static readonly TypedLobby Default = new TypedLobby();

        public TypedLobby() : this(string.Empty, LobbyType.Default) { }

        public TypedLobby(string name, LobbyType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; set; }

        public LobbyType Type { get; set; }

        public bool IsDefault => string.IsNullOrEmpty(Name);

        internal bool SameAs(TypedLobby other) => other != null && (IsDefault ? other.IsDefault : Name == other.Name && Type == other.Type);

        public override string ToString() => $"lobby '{Name}'[{Type}]";
    }

    public class AuthenticationValues
    {
        public AuthenticationValues() { }

        public AuthenticationValues(string userId) { UserId = userId; }

        /// <summary>The user id to connect with; when empty, the server gives one on connecting.</summary>
        public string UserId { get; set; }
    }

    public class RoomOptions
    {
        public bool IsVisible { get; set; } = true;

        public bool IsOpen { get; set; } = true;

        /// <summary>0 means no limit.</summary>
        public int MaxPlayers { get; set; }

        /// <summary>Milliseconds a player who left as inactive keeps the room alive (-1: forever).</summary>
        public int PlayerTtl { get; set; }

        /// <summary>Milliseconds an empty room stays before the server removes it.</summary>
        public int EmptyRoomTtl { get; set; }

        public Hashtable CustomRoomProperties { get; set; }

        /// <summary>The keys of CustomRoomProperties that the lobby's room list shows.</summary>
        public string[] CustomRoomPropertiesForLobby { get; set; } = new string[0];
    }

    /// <summary>A room as the lobby lists it: a snapshot that carries only the properties listed for the lobby.</summary>
    public class RoomInfo
    {
        private int m_playerCount;

        internal RoomInfo(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public virtual int PlayerCount => m_playerCount;

        public int MaxPlayers { get; internal set; }

        public bool IsOpen { get; internal set; }

        public bool IsVisible { get; internal set; }

        /// <summary>True in a room list update for a room that is gone.</summary>
        public bool RemovedFromList { get; internal set; }

        public Hashtable CustomProperties { get; } = new Hashtable();

        internal void SetPlayerCount(int count) => m_playerCount = count;

        public override string ToString()
            => $"Room: '{Name}' {(IsVisible ? "visible" : "hidden")},{(IsOpen ? "open" : "closed")} {MaxPlayers} max, {PlayerCount} players";
    }

    /// <summary>A room of the in-process game server; the client's CurrentRoom is the server's room itself.</summary>
    public class Room : RoomInfo
    {
        private readonly string[] m_lobbyKeys;
        private int m_nextActorNumber = 1;

        internal Room(string name, RoomOptions options, TypedLobby lobby, string[] expectedUsers) : base(name)
        {
            options = options ?? new RoomOptions();
            MaxPlayers = options.MaxPlayers;
            IsOpen = options.IsOpen;
            IsVisible = options.IsVisible;
            PlayerTtl = options.PlayerTtl;
            EmptyRoomTtl = options.EmptyRoomTtl;
            m_lobbyKeys = options.CustomRoomPropertiesForLobby ?? new string[0];
            if (options.CustomRoomProperties != null)
            {
                foreach (var pair in options.CustomRoomProperties.Where(p => p.Value != null)) CustomProperties[pair.Key] = pair.Value;
            }
            Lobby = lobby ?? TypedLobby.Default;
            ExpectedUsers = expectedUsers ?? new string[0];
        }

        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();

        public override int PlayerCount => Players.Count;

        public int MasterClientId { get; private set; }

        /// <summary>User ids that have a slot kept for them.</summary>
        public string[] ExpectedUsers { get; }

        public int PlayerTtl { get; }

        public int EmptyRoomTtl { get; }

        internal TypedLobby Lobby { get; }

        /// <summary>Engine time at which the server removes this room while it stays empty.</summary>
        internal float RemoveAt { get; private set; } = float.MaxValue;

        public Player GetPlayer(int actorNumber) => Players.TryGetValue(actorNumber, out var player) ? player : null;

        /// <summary>
        /// Sets properties on the room (a null value removes the key) and raises OnRoomPropertiesUpdate
        /// for the changed keys when the server's answer comes, on the next frame (at once offline).
        /// With expectedProperties, nothing changes unless the room has those values now.
        /// </summary>
        public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedProperties = null)
        {
            if (propertiesToSet == null || propertiesToSet.Count == 0) return false;
            if (PhotonNetwork.CurrentRoom != this || !PhotonNetwork.InRoom)
            {
                UnityEngine.Debug.LogWarning($"SetCustomProperties failed: not in room '{Name}'.");
                return false;
            }
            var changed = Properties.Apply(CustomProperties, propertiesToSet, expectedProperties);
            if (changed == null) return false;
            PhotonNetwork.FromServer(() => PhotonNetwork.Raise<IInRoomCallbacks>(c => c.OnRoomPropertiesUpdate(changed)));
            return true;
        }

        /// <summary>Why the player with this user id may not join now, or null when it may.</summary>
        internal (short code, string message)? JoinError(string userId)
        {
            if (!IsOpen) return (32764, "Game closed");
            int reserved = ExpectedUsers.Count(u => u != userId && Players.Values.All(p => p.UserId != u));
            if (MaxPlayers > 0 && PlayerCount + reserved >= MaxPlayers) return (32765, "Game full");
            return null;
        }

        internal void Add(Player player)
        {
            player.ActorNumber = m_nextActorNumber++;
            player.Room = this;
            Players[player.ActorNumber] = player;
            if (GetPlayer(MasterClientId) == null) MasterClientId = player.ActorNumber;
            RemoveAt = float.MaxValue;
        }

        /// <summary>
        /// Takes the player out. When the room becomes empty it is kept for EmptyRoomTtl, plus PlayerTtl
        /// when the player left as inactive.
        /// </summary>
        internal void Remove(Player player, bool becomeInactive, float now)
        {
            Players.Remove(player.ActorNumber);
            player.Room = null;
            player.ActorNumber = -1;
            if (Players.Count > 0)
            {
                if (GetPlayer(MasterClientId) == null) MasterClientId = Players.Keys.Min();
                return;
            }
            if (becomeInactive && PlayerTtl < 0)
            {
                RemoveAt = float.MaxValue;
                return;
            }
            RemoveAt = now + (Math.Max(0, EmptyRoomTtl) + (becomeInactive ? PlayerTtl : 0)) / 1000f;
        }

        /// <summary>The room as the lobby shows it.</summary>
        internal RoomInfo Listing(bool removed)
        {
            var info = new RoomInfo(Name) { MaxPlayers = MaxPlayers, IsOpen = IsOpen, IsVisible = IsVisible, RemovedFromList = removed };
            info.SetPlayerCount(PlayerCount);
            foreach (var key in m_lobbyKeys.Where(k => CustomProperties.ContainsKey(k))) info.CustomProperties[key] = CustomProperties[key];
            return info;
        }
    }

    internal static class Properties
    {
        /// <summary>Writes the properties into the table (null removes a key); null when the expected values do not match.</summary>
        internal static Hashtable Apply(Hashtable target, Hashtable propertiesToSet, Hashtable expected)
        {
            if (expected != null && expected.Any(p => !Equals(target[p.Key], p.Value)))
            {
                UnityEngine.Debug.LogWarning("SetCustomProperties: the expected properties did not match; nothing was changed.");
                return null;
            }
            var changed = new Hashtable();
            foreach (var pair in propertiesToSet)
            {
                if (pair.Value == null) target.Remove(pair.Key);
                else target[pair.Key] = pair.Value;
                changed[pair.Key] = pair.Value;
            }
            return changed;
        }
    }

    public class Player
    {
        internal Player(bool isLocal)
        {
            IsLocal = isLocal;
        }

        /// <summary>The player's number in the room, or -1 outside a room.</summary>
        public int ActorNumber { get; internal set; } = -1;

        public bool IsLocal { get; }

        public string UserId { get; internal set; }

        public string NickName { get; set; } = string.Empty;

        public bool IsMasterClient => Room != null && Room.MasterClientId == ActorNumber;

        public Hashtable CustomProperties { get; } = new Hashtable();

        internal Room Room { get; set; }

        /// <summary>The client of another player, which the host feeds; null for the local player.</summary>
        internal RemoteClient Remote { get; set; }

        /// <summary>
        /// Sets properties on the player (a null value removes the key). In a room, OnPlayerPropertiesUpdate
        /// follows for the changed keys on the next frame (at once offline); outside a room they are only
        /// kept locally.
        /// </summary>
        public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null)
        {
            if (propertiesToSet == null || propertiesToSet.Count == 0) return false;
            var changed = Properties.Apply(CustomProperties, propertiesToSet, expectedValues);
            if (changed == null) return false;
            if (Room != null && Room == PhotonNetwork.CurrentRoom)
            {
                PhotonNetwork.FromServer(() => PhotonNetwork.Raise<IInRoomCallbacks>(c => c.OnPlayerPropertiesUpdate(this, changed)));
            }
            return true;
        }

        public override string ToString() => $"#{ActorNumber:00} '{NickName}'";
    }

    public interface IConnectionCallbacks
    {
        void OnConnected();
        void OnConnectedToMaster();
        void OnDisconnected(DisconnectCause cause);
    }

    public interface ILobbyCallbacks
    {
        void OnJoinedLobby();
        void OnLeftLobby();
        void OnRoomListUpdate(List<RoomInfo> roomList);
    }

    /// <summary>Room matchmaking callbacks. OnCreateRoomFailed never fires here: JoinOrCreateRoom joins a room of that name if one exists.</summary>
    public interface IMatchmakingCallbacks
    {
        void OnCreatedRoom();
        void OnCreateRoomFailed(short returnCode, string message);
        void OnJoinedRoom();
        void OnJoinRoomFailed(short returnCode, string message);
        void OnLeftRoom();
    }

    /// <summary>Callbacks while in a room. Other players are the host's remote clients; the master client never changes.</summary>
    public interface IInRoomCallbacks
    {
        void OnPlayerEnteredRoom(Player newPlayer);
        void OnPlayerLeftRoom(Player otherPlayer);
        void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged);
        void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps);
        void OnMasterClientSwitched(Player newMasterClient);
    }

    /// <summary>Gets the events that other clients raise in the room.</summary>
    public interface IOnEventCallback
    {
        void OnEvent(EventData photonEvent);
    }

    public enum ReceiverGroup { Others, All, MasterClient }

    public class RaiseEventOptions
    {
        public static readonly RaiseEventOptions Default = new RaiseEventOptions();

        public ReceiverGroup Receivers { get; set; }
    }

    /// <summary>The client's connection to the game server, as PhotonNetwork.NetworkingClient.</summary>
    public class LoadBalancingClient
    {
        /// <summary>Drops the connection, as when the network goes away: the client times out on the next frame.</summary>
        public void SimulateConnectionLoss(bool simulateTimeout)
        {
            if (simulateTimeout) PhotonNetwork.LoseConnection();
        }
    }
}

namespace ExitGames.Client.Photon
{
    public struct SendOptions
    {
        public static readonly SendOptions SendReliable = new SendOptions { Reliability = true };

        public bool Reliability;
    }

    /// <summary>An event raised in the room: its code, its content and the actor number of who raised it.</summary>
    public class EventData
    {
        public byte Code { get; set; }

        public object CustomData { get; set; }

        public int Sender { get; set; }
    }
}
