/*
 * Records a local pose with Pin and later animates the object back to it with ApplyMagnet over one
 * second on an ease-in-out curve. Before moving, it takes network ownership of the object linked
 * from the parent's LinkedOwnerShipHandler, when there is one. Until Pin is called, the target is
 * the zero position, identity rotation and unit scale.
 */
using System.Collections;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Unity.Networking;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem
{
    public class Magnetable : MonoBehaviour
    {
        private readonly AnimationCurve m_moveCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        private readonly float m_moveDuration = 1f;

        private Vector3 m_position = Vector3.zero;
        private Quaternion m_rotation = Quaternion.identity;
        private Vector3 m_scale = Vector3.one;

        /// <summary>
        /// Keep track of original transformation
        /// </summary>
        public void Pin()
        {
            m_position = transform.localPosition;
            m_rotation = transform.localRotation;
            m_scale = transform.localScale;
        }

        /// <summary>
        /// Magnetize back to origin
        /// </summary>
        public async void ApplyMagnet()
        {
            // Ownership is awaited first, so the move starts only after TakeOwnerShipAsync
            // completes. Without a linked handler or linked object, it starts at once.
            await TransformOwnership(transform);

            StartCoroutine(ApplyMagnet(transform));
        }


        // Resets the position of the movingTransform in relation to this transform
        private IEnumerator ApplyMagnet(Transform movingTransform)
        {
            float animationTime = 0.0f;

            var startPos = movingTransform.localPosition;
            var startRot = movingTransform.localRotation;
            var startScale = movingTransform.localScale;

            //lenght of the movecurve
            float animationTimeLength = m_moveCurve[m_moveCurve.length - 1].time;


            // Move towards object for x seconds
            while (animationTime < animationTimeLength)
            {
                // Time is normalized by the duration: at 60 fps each frame adds about 0.0167, so
                // the curve's end at 1 is reached after about 60 frames. The last step evaluates
                // the curve at or just past 1.
                animationTime += Time.deltaTime / m_moveDuration;

                movingTransform.localPosition = Vector3.Lerp(startPos, m_position, m_moveCurve.Evaluate(animationTime));
                movingTransform.localRotation = Quaternion.Lerp(startRot, m_rotation, m_moveCurve.Evaluate(animationTime));
                movingTransform.localScale = Vector3.Lerp(startScale, m_scale, m_moveCurve.Evaluate(animationTime));

                yield return null;
            }
        }


        /// <summary>
        /// Returns without taking ownership when the parent has no LinkedOwnerShipHandler or the
        /// handler has no linked object.
        /// </summary>
        private async Task TransformOwnership(Transform movingTransform)
        {
            GameObject go = transform.parent.gameObject;

            if (go == null)
                return;

            // check if it has a linkedOwnershipHandler.
            LinkedOwnerShipHandler linkedHandler = go.GetComponent<LinkedOwnerShipHandler>();

            if (linkedHandler == null)
                return;

            // get the linked objects ownership handler
            OwnershipHandler linkedObject = linkedHandler.linkedObject;

            if (linkedObject == null)
                return;

            // take ownership of it
            await linkedObject.TakeOwnerShipAsync();
        }
    }
}
