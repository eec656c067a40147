using Photon.Pun;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Utils;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Photon
{
    /// <summary>
    /// The networked side of a shared object: the player who controls it sends the pose of its local
    /// object (or its own, before one is linked), and on the other players' devices that pose is
    /// applied.
    /// </summary>
    public class PhotonSyncTransform : MonoBehaviourPun, IPunObservable
    {
        private bool m_sync = true;
        private bool m_destroyedWithIntent;

        public PhotonLocalTransform LocalPhoton { get; internal set; }

        public Transform LocalTransform => LocalPhoton != null ? LocalPhoton.transform : null;

        public void SetSync(bool enabled)
        {
            m_sync = enabled;
        }

        /// <summary>
        /// Marks a removal for everyone; any other end of this object (a lost connection) is logged.
        /// </summary>
        public void SetDestroyedWithIntent()
        {
            m_destroyedWithIntent = true;
        }

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            var target = LocalTransform != null ? LocalTransform : transform;
            if (!m_sync)
            {
                return;
            }

            if (stream.IsWriting)
            {
                stream.SendNext(target.localPosition);
                stream.SendNext(target.localRotation);
                stream.SendNext(target.localScale);
            }
            else
            {
                target.localPosition = (Vector3)stream.ReceiveNext();
                target.localRotation = (Quaternion)stream.ReceiveNext();
                target.localScale = (Vector3)stream.ReceiveNext();
            }
        }

        private void OnDestroy()
        {
            if (!m_destroyedWithIntent && LocalPhoton != null)
            {
                DebugTools.LogWarning($"[PHOTONSYNC] {LocalPhoton.UniqueID} lost its network object; the local object stays.");
            }
        }
    }
}
