using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Networking
{
    /// <summary>
    /// Names the networked object whose ownership moving this object, or its children, needs.
    /// </summary>
    public class LinkedOwnerShipHandler : MonoBehaviour
    {
        public OwnershipHandler linkedObject;
    }
}
