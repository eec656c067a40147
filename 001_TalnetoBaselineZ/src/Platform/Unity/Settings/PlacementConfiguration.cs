using System;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Settings
{
    /// <summary>
    /// The position of the shared 3D space on each kind of device, in metres from the floor origin.
    /// </summary>
    [Serializable]
    public class PlacementConfiguration
    {
        public Vector3 Space3DPosition_EditorAR = new Vector3(0f, 0.8f, 1f);

        public Vector3 Space3DPosition_Oculus = new Vector3(0f, 1f, 1.2f);
    }
}
