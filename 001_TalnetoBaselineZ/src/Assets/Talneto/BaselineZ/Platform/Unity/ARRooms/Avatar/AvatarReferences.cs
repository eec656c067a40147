using UnityEngine;

namespace Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar
{
    /// <summary>
    /// The parts of an avatar that are shown, hidden or coloured: the body (its clothing), the neck,
    /// the hands and the heads. InternalHead is optional.
    /// </summary>
    public class AvatarReferences : MonoBehaviour
    {
        public GameObject Body;
        public GameObject Neck;
        public GameObject Hands;
        public GameObject PlaceholderHead;
        public GameObject InternalHead;
    }
}
