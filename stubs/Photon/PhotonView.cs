// Stand-in for Photon PUN 2 (Exit Games): PhotonView with ownership and RPCs run by reflection on the [PunRPC] methods of its GameObject.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public enum RpcTarget { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

    public enum OwnershipOption { Fixed, Takeover, Request }

    /// <summary>Marks a method that RPCs may call.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute { }

    public class PhotonView : MonoBehaviour
    {
        private static readonly ConcurrentDictionary<Type, MethodInfo[]> s_rpcMethods = new ConcurrentDictionary<Type, MethodInfo[]>();

        [NonSerialized] private int m_viewId;
        [NonSerialized] private int m_ownerActorNr;
        [NonSerialized] private int m_creatorActorNr;
        [NonSerialized] private object[] m_instantiationData;
        [NonSerialized] private GameObject m_instantiatedRoot;

        /// <summary>Whether another player may take this view: never (Fixed), at once (Takeover) or when the controller agrees (Request).</summary>
        public OwnershipOption OwnershipTransfer = OwnershipOption.Fixed;

        /// <summary>The network id; setting it registers the view so that Find and RPCs reach it.</summary>
        public int ViewID
        {
            get => m_viewId;
            set
            {
                if (m_viewId == value) return;
                if (m_viewId != 0) PhotonNetwork.UnregisterView(this, m_viewId);
                m_viewId = value;
                if (value != 0) PhotonNetwork.RegisterView(this);
            }
        }

        /// <summary>The owning player while it is in the current room; null for room and scene views.</summary>
        public Player Owner => m_ownerActorNr == 0 ? null : PhotonNetwork.CurrentRoom?.GetPlayer(m_ownerActorNr);

        /// <summary>The player that steers the view: its owner, or the master client when it has none.</summary>
        public Player Controller => Owner ?? PhotonNetwork.MasterClient;

        public bool IsMine => Owner != null ? Owner.IsLocal : PhotonNetwork.IsMasterClient;

        /// <summary>The data given to PhotonNetwork.Instantiate when this view's object was made.</summary>
        public object[] InstantiationData => m_instantiationData;

        internal int CreatorActorNr => m_creatorActorNr;

        /// <summary>The object PhotonNetwork.Instantiate made this view part of; null for scene views.</summary>
        internal GameObject InstantiatedRoot => m_instantiatedRoot;

        internal void SetUp(int viewId, int creatorActorNr, object[] data, GameObject root)
        {
            ViewID = viewId;
            m_creatorActorNr = m_ownerActorNr = creatorActorNr;
            m_instantiationData = data;
            m_instantiatedRoot = root;
        }

        public static PhotonView Get(Component component) => component == null ? null : component.GetComponentInParent<PhotonView>(true);

        public static PhotonView Find(int viewId) => PhotonNetwork.FindView(viewId);

        #region Ownership

        /// <summary>
        /// Asks for ownership. Fixed views refuse. Otherwise the local player gets it: with Takeover at
        /// once, and with Request because the only client that could answer is this one.
        /// </summary>
        public void RequestOwnership()
        {
            if (OwnershipTransfer == OwnershipOption.Fixed)
            {
                Debug.LogWarning($"Ownership of {name} (view {ViewID}) is Fixed; the request is ignored.");
                return;
            }
            m_ownerActorNr = PhotonNetwork.LocalPlayer.ActorNumber;
        }

        public void TransferOwnership(Player newOwner) => TransferOwnership(newOwner?.ActorNumber ?? 0);

        /// <summary>Hands the view to another player: not for Fixed views, and with Request only by its controller.</summary>
        public void TransferOwnership(int newOwnerId)
        {
            if (OwnershipTransfer == OwnershipOption.Fixed || (OwnershipTransfer == OwnershipOption.Request && !IsMine))
            {
                Debug.LogWarning($"TransferOwnership of {name} (view {ViewID}) is not allowed: OwnershipTransfer is {OwnershipTransfer}, IsMine {IsMine}.");
                return;
            }
            m_ownerActorNr = newOwnerId;
        }

        #endregion

        #region RPC

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
            => PhotonNetwork.Rpc(this, methodName, target, null, parameters);

        public void RPC(string methodName, Player targetPlayer, params object[] parameters)
        {
            if (targetPlayer == null)
            {
                Debug.LogError($"RPC \"{methodName}\" needs a target player.");
                return;
            }
            PhotonNetwork.Rpc(this, methodName, RpcTarget.All, targetPlayer, parameters);
        }

        /// <summary>
        /// Runs the RPC: on every MonoBehaviour of this GameObject, the first [PunRPC] method of that
        /// name whose parameters take the arguments, with a trailing PhotonMessageInfo filled in when it
        /// asks for one. A returned IEnumerator runs as a coroutine.
        /// </summary>
        internal void ExecuteRpc(string methodName, object[] args, Player sender)
        {
            if (this == null) return;
            var info = new PhotonMessageInfo(sender, PhotonNetwork.ServerTimestamp, this);
            bool named = false, called = false;
            foreach (var behaviour in GetComponents<MonoBehaviour>())
            {
                foreach (var method in RpcMethods(behaviour.GetType()).Where(m => m.Name == methodName))
                {
                    named = true;
                    var callArgs = Arguments(method, args, info);
                    if (callArgs == null) continue;
                    called = true;
                    try
                    {
                        if (method.Invoke(behaviour, callArgs) is IEnumerator routine) behaviour.StartCoroutine(routine);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e, behaviour);
                    }
                    break;
                }
            }
            if (!named)
            {
                Debug.LogError($"RPC method '{methodName}' not found on object with PhotonView {ViewID}. Implement it as non-static with [PunRPC] on a script of that GameObject.");
            }
            else if (!called)
            {
                var types = string.Join(", ", args.Select(a => a?.GetType().Name ?? "null"));
                Debug.LogError($"PhotonView {ViewID} has no [PunRPC] method '{methodName}' that takes ({types}).");
            }
        }

        private static MethodInfo[] RpcMethods(Type type)
        {
            return s_rpcMethods.GetOrAdd(type, t =>
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var methods = Enumerable.Empty<MethodInfo>();
                for (var c = t; c != null && c != typeof(MonoBehaviour); c = c.BaseType)
                {
                    methods = methods.Concat(c.GetMethods(flags).Where(m => m.IsDefined(typeof(PunRPC), true)));
                }
                return methods.ToArray();
            });
        }

        /// <summary>The arguments for the method, or null when they do not fit its parameters.</summary>
        private static object[] Arguments(MethodInfo method, object[] args, PhotonMessageInfo info)
        {
            var parameters = method.GetParameters();
            bool withInfo = parameters.Length == args.Length + 1 && parameters[args.Length].ParameterType == typeof(PhotonMessageInfo);
            if (parameters.Length != args.Length && !withInfo) return null;
            for (int i = 0; i < args.Length; i++)
            {
                var type = parameters[i].ParameterType;
                bool fits = args[i] == null ? !type.IsValueType || Nullable.GetUnderlyingType(type) != null : type.IsInstanceOfType(args[i]);
                if (!fits) return null;
            }
            return withInfo ? args.Concat(new object[] { info }).ToArray() : (object[])args.Clone();
        }

        #endregion

        private void OnDestroy()
        {
            if (m_viewId != 0) PhotonNetwork.UnregisterView(this, m_viewId);
        }
    }

    /// <summary>Who sent a message, through which view and when (server time).</summary>
    public struct PhotonMessageInfo
    {
        private readonly int m_timestamp;
        public readonly Player Sender;
        public readonly PhotonView photonView;

        public PhotonMessageInfo(Player player, int timestamp, PhotonView view)
        {
            Sender = player;
            m_timestamp = timestamp;
            photonView = view;
        }

        /// <summary>Server time of sending, in seconds.</summary>
        public double SentServerTime => (uint)m_timestamp / 1000.0;

        public override string ToString() => $"[PhotonMessageInfo: Sender='{Sender}' Senttime={SentServerTime}]";
    }

    /// <summary>The values a view's observed scripts write and read in OnPhotonSerializeView.</summary>
    public class PhotonStream
    {
        private readonly List<object> m_values;
        private int m_read;

        public PhotonStream(bool write, object[] incomingData)
        {
            IsWriting = write;
            m_values = new List<object>(incomingData ?? new object[0]);
        }

        public bool IsWriting { get; }

        public bool IsReading => !IsWriting;

        /// <summary>The number of values in the stream.</summary>
        public int Count => m_values.Count;

        public void SendNext(object obj) => m_values.Add(obj);

        public object ReceiveNext() => m_values[m_read++];

        public object[] ToArray() => m_values.ToArray();
    }

    /// <summary>
    /// A script that sends and receives its state through its view's stream: written for the other
    /// players while they are in the room, read when another player's state of the view arrives.
    /// </summary>
    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    /// <summary>Called on the scripts of an object that PhotonNetwork.Instantiate made, once it is active.</summary>
    public interface IPunInstantiateMagicCallback
    {
        void OnPhotonInstantiate(PhotonMessageInfo info);
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        [NonSerialized] private PhotonView m_photonView;

        /// <summary>The PhotonView on this object or its nearest parent that has one.</summary>
        public PhotonView photonView
        {
            get
            {
                if (m_photonView == null) m_photonView = PhotonView.Get(this);
                return m_photonView;
            }
        }
    }

    /// <summary>A script that gets PUN's callbacks while enabled: override the ones needed.</summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun, IConnectionCallbacks, IMatchmakingCallbacks, IInRoomCallbacks, ILobbyCallbacks
    {
        public virtual void OnEnable() => PhotonNetwork.AddCallbackTarget(this);

        public virtual void OnDisable() => PhotonNetwork.RemoveCallbackTarget(this);

        public virtual void OnConnected() { }

        public virtual void OnConnectedToMaster() { }

        public virtual void OnDisconnected(DisconnectCause cause) { }

        public virtual void OnJoinedLobby() { }

        public virtual void OnLeftLobby() { }

        public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }

        public virtual void OnCreatedRoom() { }

        public virtual void OnCreateRoomFailed(short returnCode, string message) { }

        public virtual void OnJoinedRoom() { }

        public virtual void OnJoinRoomFailed(short returnCode, string message) { }

        public virtual void OnLeftRoom() { }

        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }

        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }

        public virtual void OnRoomPropertiesUpdate(ExitGames.Client.Photon.Hashtable propertiesThatChanged) { }

        public virtual void OnPlayerPropertiesUpdate(Player targetPlayer, ExitGames.Client.Photon.Hashtable changedProps) { }

        public virtual void OnMasterClientSwitched(Player newMasterClient) { }
    }
}
