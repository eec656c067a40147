using System.Linq;
using Photon.Pun;
using Talneto.BaselineZ.Platform.Unity.Networking;

namespace Talneto.BaselineZ.Platform.Unity.Photon
{
    /// <summary>
    /// Names a networked object with the id of the local object it stands for, and links the two. On
    /// the object that carries a mapping to every player (made with the view id and the id as its
    /// instantiation data), it maps that view on each device as it arrives.
    /// </summary>
    public class PhotonIdMapper : MonoBehaviourPun, IPunInstantiateMagicCallback
    {
        public string LocalObjectId { get; private set; }

        public void Init(string id)
        {
            LocalObjectId = id;
            var sync = GetComponent<PhotonSyncTransform>();
            var local = FindObjectsOfType<PhotonLocalTransform>().FirstOrDefault(l => l.UniqueID == id);
            if (sync != null && local != null)
            {
                sync.LocalPhoton = local;
                local.Remote = sync;
            }
        }

        public void OnPhotonInstantiate(PhotonMessageInfo info)
        {
            var data = photonView.InstantiationData;
            if (data != null && data.Length == 2)
            {
                PhotonRoom.room.PhotonSyncService.AddSyncId(PhotonView.Find((int)data[0]), (string)data[1]);
            }
        }
    }
}
