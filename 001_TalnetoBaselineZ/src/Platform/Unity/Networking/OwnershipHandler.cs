using System.Threading.Tasks;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Networking
{
    /// <summary>
    /// Makes its networked object the local player's before the player moves it.
    /// </summary>
    public class OwnershipHandler : MonoBehaviour
    {
        public Task<bool> TakeOwnerShipAsync()
        {
            return GenericNetworkManager.Instance.RequestOwnership(gameObject, 5f);
        }
    }
}
