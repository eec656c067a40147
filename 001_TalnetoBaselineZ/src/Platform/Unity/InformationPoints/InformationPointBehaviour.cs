using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.InformationPoints
{
    /// <summary>
    /// The marker of an information point, which sits in the local space of its owner.
    /// </summary>
    public class InformationPointBehaviour : MonoBehaviour
    {
        /// <summary>
        /// The world position in the local space of the owner object.
        /// </summary>
        public static Vector3 GetLocalPosition(GameObject owner, Vector3 worldPosition)
        {
            return owner.transform.InverseTransformPoint(worldPosition);
        }

        public void SetParent(GameObject owner, bool worldPositionStays)
        {
            transform.SetParent(owner.transform, worldPositionStays);
        }
    }
}
