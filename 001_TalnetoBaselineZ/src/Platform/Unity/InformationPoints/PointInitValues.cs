using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.InformationPoints
{
    /// <summary>
    /// Where a new point goes: its owner, its position in the owner's space and its depth.
    /// </summary>
    public class PointInitValues
    {
        public PointInitValues(string ownerItemId, Vector3 localPos, float md)
        {
            OwnerItemId = ownerItemId;
            LocalPos = localPos;
            MD = md;
        }

        public string OwnerItemId { get; }

        public Vector3 LocalPos { get; }

        public float MD { get; }
    }
}
