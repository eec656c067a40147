using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// What a pointer hit: the object and the world point, and the pointer.
    /// </summary>
    public class HitEventData
    {
        public GameObject TargetObject { get; set; }

        public Vector3 Position { get; set; }

        public IBaselineZInteractor BaselineZInteractor { get; set; }
    }
}
