using System.Threading.Tasks;
using Photon.Pun;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Utils;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Networking
{
    /// <summary>
    /// Networked ownership of objects: before a user manipulates a shared object, it becomes theirs.
    /// </summary>
    public class GenericNetworkManager : Singleton<GenericNetworkManager>
    {
        /// <summary>
        /// True once the object is owned here. An object with no network view, or outside a room,
        /// is only local and counts as owned; otherwise the ownership is requested and waited for
        /// up to the timeout.
        /// </summary>
        public async Task<bool> RequestOwnership(GameObject target, float timeoutSeconds)
        {
            var view = target.GetComponentInParent<PhotonView>();
            if (view == null || !PhotonNetwork.InRoom || view.IsMine)
            {
                return true;
            }

            view.RequestOwnership();
            await UnityThreadHelperService.WaitUntil(() => view == null || view.IsMine, 20, timeoutSeconds);
            return view != null && view.IsMine;
        }
    }
}
