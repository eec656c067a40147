using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.Colocation
{
    /// <summary>
    /// Where a joined session's anchor is in this device's room.
    /// </summary>
    public class AlignmentInfo
    {
        public AlignmentInfo(Vector3 newPosition, Quaternion newRotation)
        {
            NewPosition = newPosition;
            NewRotation = newRotation;
        }

        public Vector3 NewPosition { get; }

        public Quaternion NewRotation { get; }
    }
}
