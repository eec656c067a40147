/*
 * Holds a window's id, pose and spawn arguments, and respawns that window through WindowFactory
 * when this client joins a room as its only player and master.
 */
using Talneto.BaselineZ.Platform.Unity.ARRooms.Room;
using Photon.Pun;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Networking
{
    public class WindowReconnectHandler : MonoBehaviourPunCallbacks
    {
        public string WindowID;
        public Vector3 Position;
        public Quaternion Rotation;
        public object[] args;

        public void SetParameters(string windowID, Vector3 position, Quaternion rotation, object[] args)
        {
            WindowID = windowID;
            Position = position;
            Rotation = rotation;
            this.args = args;
        }

        public override void OnJoinedRoom()
        {
            base.OnJoinedRoom();

            // With other players already in the room, nothing is spawned here. The window is
            // respawned only into a room that this client has to itself.
            if (PhotonNetwork.IsMasterClient && PhotonNetwork.CurrentRoom.PlayerCount == 1)
            {
                new WindowFactory().SpawnWindowNetworkInitializer(WindowID, Position, Rotation, args);
            }
        }
    }
}
