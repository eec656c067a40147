using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.ObjectManipulation
{
    /// <summary>
    /// Changes the pose a manipulation aims for, for example to keep an object inside bounds.
    /// </summary>
    public abstract class CustomTransformer : MonoBehaviour
    {
        /// <summary>
        /// Called when a hand or pointer grabs the object.
        /// </summary>
        public abstract void OnGrab();

        public abstract void Process(ref TransformPose pose);
    }
}
