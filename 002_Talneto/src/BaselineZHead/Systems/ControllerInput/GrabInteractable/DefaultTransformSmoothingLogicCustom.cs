/*
 * Frame-rate-independent exponential smoothing of position, rotation and scale: after t seconds
 * the share of the gap still left is lerpTime raised to t, and a time of 0 snaps to the goal.
 */
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.ControllerInput.GrabInteractable
{
    public class DefaultTransformSmoothingLogicCustom
    {
        
        public Vector3 SmoothPosition(Vector3 source, Vector3 goal, float lerpTime, float deltaTime)
        {
            // E.g. lerpTime 0.01 and deltaTime 0.5 give 1 - 0.01^0.5 = 0.9, so 90% of the gap
            // closes; the zero check still snaps when deltaTime is 0, where 0^0 would give 0.
            return Vector3.Lerp(source, goal, lerpTime == 0 ? 1 : 1 - Mathf.Pow(lerpTime, deltaTime));
        } 
        
        public Quaternion SmoothRotation(Quaternion source, Quaternion goal, float slerpTime, float deltaTime)
        {
            return Quaternion.Slerp(source, goal, slerpTime == 0 ? 1 : 1 - Mathf.Pow(slerpTime, deltaTime));
        }

        public Vector3 SmoothScale(Vector3 source, Vector3 goal, float lerpTime, float deltaTime)
        {
            return Vector3.Lerp(source, goal, lerpTime == 0 ? 1 : 1 - Mathf.Pow(lerpTime, deltaTime));
        }
    }
}
