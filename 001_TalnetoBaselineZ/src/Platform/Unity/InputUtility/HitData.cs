using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.InputUtility
{
    /// <summary>
    /// A pointer's ray from Start to End, and the object it hit there (null when it hit nothing).
    /// </summary>
    public class HitData
    {
        public HitData(GameObject gameObject, Vector3 start, Vector3 end)
        {
            GameObject = gameObject;
            Start = start;
            End = end;
        }

        public GameObject GameObject { get; }

        public Vector3 Start { get; set; }

        public Vector3 End { get; }
    }
}
