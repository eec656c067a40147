using System;
using Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization;

namespace Talneto.BaselineZ.Geology.Unity.Serialization
{
    /// <summary>
    /// The stored state of the movement service.
    /// </summary>
    [Serializable]
    public class MovementServiceDto : IDto
    {
        public bool ObjectMovement;
    }
}
