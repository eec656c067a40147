// Stand-in for another player's Photon client (Exit Games PUN 2) on the in-process game server, which
// the host feeds as a device: a second player joins the local player's room, acts there and leaves.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    /// <summary>
    /// Another player's client: what it does reaches the local client as over the network; what the
    /// local client sends to the others is kept here.
    /// </summary>
    public class RemoteClient
    {
        private readonly Dictionary<int, object[]> m_states = new Dictionary<int, object[]>();

        public RemoteClient(string nickName)
        {
            Player = new Player(false) { NickName = nickName, UserId = Guid.NewGuid().ToString(), Remote = this };
        }

        public Player Player { get; }

        /// <summary>The RPCs the local client sent it.</summary>
        public List<(int viewId, string method, object[] args)> Rpcs { get; } = new List<(int, string, object[])>();

        public List<EventData> Events { get; } = new List<EventData>();

        /// <summary>Joins the local player's room; the local client gets OnPlayerEnteredRoom on the next frame.</summary>
        public void Join()
        {
            var room = PhotonNetwork.CurrentRoom ?? throw new InvalidOperationException("The local player is in no room to join.");
            room.Add(Player);
            PhotonNetwork.FromServer(() => PhotonNetwork.Raise<IInRoomCallbacks>(c => c.OnPlayerEnteredRoom(Player)));
        }

        /// <summary>PhotonNetwork.Instantiate on this client: the local client gets its copy.</summary>
        public GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, object[] data)
            => PhotonNetwork.NetworkInstantiate(prefabName, position, rotation, data, Player.ActorNumber, Player);

        /// <summary>The state of one of its views reaches the local copy's observed scripts.</summary>
        public void Serialize(PhotonView view, params object[] values)
        {
            var stream = new PhotonStream(false, values);
            var info = new PhotonMessageInfo(Player, PhotonNetwork.ServerTimestamp, view);
            foreach (var observed in view.GetComponents<IPunObservable>()) observed.OnPhotonSerializeView(stream, info);
        }

        public void RaiseEvent(byte eventCode, object eventContent)
        {
            var data = new EventData { Code = eventCode, CustomData = eventContent, Sender = Player.ActorNumber };
            PhotonNetwork.FromServer(() => PhotonNetwork.Raise<IOnEventCallback>(c => c.OnEvent(data)));
        }

        /// <summary>The last state the local client sent of that view, or null.</summary>
        public object[] State(int viewId) => m_states.TryGetValue(viewId, out var state) ? state : null;

        internal void Receive(int viewId, object[] state) => m_states[viewId] = state;

        /// <summary>Leaves: what it instantiated is removed, and the local client gets OnPlayerLeftRoom.</summary>
        public void Leave()
        {
            if (Player.Room == null) return;
            PhotonNetwork.RemovePlayerObjects(Player.ActorNumber);
            Player.Room.Remove(Player, false, Time.unscaledTime);
            PhotonNetwork.FromServer(() => PhotonNetwork.Raise<IInRoomCallbacks>(c => c.OnPlayerLeftRoom(Player)));
        }
    }
}
