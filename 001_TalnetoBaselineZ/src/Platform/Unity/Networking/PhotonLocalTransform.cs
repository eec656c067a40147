using Talneto.BaselineZ.Platform.Unity.Photon;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Networking
{
    /// <summary>
    /// A shared object as the user sees and moves it; the networked PhotonSyncTransform of the same id
    /// keeps it in step for everyone in the room.
    /// </summary>
    public class PhotonLocalTransform : MonoBehaviour
    {
        public string UniqueID;

        /// <summary>
        /// The networked side, once it is linked.
        /// </summary>
        public PhotonSyncTransform Remote { get; internal set; }
    }
}
