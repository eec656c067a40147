/*
 * Drives a grabbed object from pointer input: moving along a ray, panning, rotating and scaling
 * it. EnterSelection stores the grab geometry and the camera yaw, starts the grab at once, and
 * only sets the ownership flag when the network request finishes. ProcessInteractable does nothing
 * until that flag is set. On each step it builds a working pose from the current transform and
 * adds each enabled manipulation's translation into one offset. It runs every transformer over the
 * pose and writes it back. MoveTo tweens toward a position through the same transformers without
 * checking ownership.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

namespace Talneto.BaselineZHead.Systems.ControllerInput.GrabInteractable
{
    public class PCGrabInteractableCustom : MonoBehaviour, IObjectManipulator
    {
        public event Action ObjectManipulationStarted;
        public event Action ObjectManipulationEnded;

        public event Action ObjectHoverStarted;
        public event Action ObjectHoverEnded;

        public TransformFlags AllowedManipulations { get; set; }

        public List<CustomTransformer> Transformers { get; set; } = new List<CustomTransformer>();

        public List<Collider> Colliders => null;

        private Camera m_mainCamera;

        private TransformPose m_transformPose;
        private float m_distance;
        private Vector3 m_startPointToObjectCenter;
        private Vector3 m_grabPosition;

        /// <summary>
        /// Holds the camera yaw from the previous step, or from EnterSelection. Inside
        /// ProcessInteractable it briefly holds the old yaw minus the new one.
        /// </summary>
        private float m_deltaRotationCamera;
        private Quaternion m_startRotationObject;

        private bool m_isOwner;

        /// <summary>
        /// These three factors default to 1 and are replaced on every EnterSelection call.
        /// </summary>
        private float m_panFactor = 1f;
        private float m_rotateFactor = 1f;
        private float m_scaleFactor = 1f;

        private void Awake()
        {
            m_mainCamera = Camera.main;
        }

        public async void EnterSelection(float distance, Vector3 pointToObjectCenter, Vector3 grabPosition, float panFactor = 1f, float rotateFactor = 1f, float scaleFactor = 1f)
        {
            // Reset before the request so input is ignored while it is pending or if it is
            // refused. The grab is set up and started at once, even on refusal; only the flag
            // waits for the request, at the end.
            m_isOwner = false;
            var ownership = Singleton<GenericNetworkManager>.Instance.RequestOwnership(gameObject, 5);

            foreach (var transformer in Transformers)
            {
                transformer.OnGrab();
            }

            m_distance = distance;
            m_startPointToObjectCenter = pointToObjectCenter;
            m_grabPosition = grabPosition;

            m_panFactor = panFactor;
            m_rotateFactor = rotateFactor;
            m_scaleFactor = scaleFactor;

            // Yaw baseline, so the first owned step measures how far the camera has turned since
            // the grab.
            m_deltaRotationCamera = m_mainCamera.transform.eulerAngles.y;
            m_startRotationObject = transform.rotation;

            ObjectManipulationStarted?.Invoke();
            m_isOwner = await ownership;
        }

        public void ProcessInteractable(
            bool doMove,
            bool doPan,
            bool doRotate,
            bool doScale,
            Vector3 origin,
            Vector3 direction,
            Vector2 deltaPointerPosition,
            float scrollValue
        ) {
            if (m_isOwner == false) return;

            // Example: the stored yaw is 30 and the camera is now at 40, so this becomes -10.
            m_deltaRotationCamera -= m_mainCamera.transform.eulerAngles.y;
            // The pose is rebuilt from the live transform on each call, so changes add to the
            // current state. positionDelta collects the translation from every branch and is
            // applied once at the end.
            m_transformPose = new TransformPose(transform.position, transform.rotation, transform.localScale);
            var positionDelta = Vector3.zero;

            if (doScale && AllowedManipulations.HasFlag(TransformFlags.Scale))
            {
                var grabToObject = m_transformPose.Position - m_grabPosition;

                // Example: scale (1,2,1) with scroll 0.5 gives deltaX -0.5 and scale (0.5,1,0.5).
                // Scroll 1 would reach x 0, so deltaX is clamped to -0.9, giving (0.1,0.2,0.1). Y
                // keeps its ratio to x, and z gets the same step as x.
                var deltaZ = -scrollValue * m_scaleFactor;
                var deltaX = m_transformPose.Scale.x * deltaZ;
                deltaX = m_transformPose.Scale.x + deltaX > 0.1f ? deltaX : 0.1f - m_transformPose.Scale.x;
                var scaleRatio = m_transformPose.Scale.y / m_transformPose.Scale.x;
                m_transformPose.Scale += new Vector3(deltaX, deltaX * scaleRatio, deltaX);

                foreach (var transformer in Transformers)
                {
                    transformer.Process(ref m_transformPose);
                }

                // The ratio is read after the transformers, so any limit they impose is used.
                // Moving the center to grabPosition + grabToObject * ratio scales about the grab
                // point. Example: grab at the origin, center at (2,0,0), scale halved: the center
                // goes to (1,0,0).
                var realScaling = m_transformPose.Scale.x / transform.localScale.x;
                positionDelta += m_grabPosition + grabToObject * realScaling - transform.position;
            }

            if (doRotate && AllowedManipulations.HasFlag(TransformFlags.Rotate))
            {
                // Horizontal pointer motion turns the object about the camera's up axis, and
                // vertical motion about its right axis. The factor gives degrees per unit of
                // pointer delta.
                var rotationX = Quaternion.AngleAxis(-deltaPointerPosition.x * m_rotateFactor, m_mainCamera.transform.up);
                var rotationY = Quaternion.AngleAxis(deltaPointerPosition.y * m_rotateFactor, m_mainCamera.transform.right);

                var rotationDelta = rotationX * rotationY;

                var prevRotation = m_transformPose.Rotation;
                m_transformPose.Rotation = rotationDelta * m_transformPose.Rotation;

                foreach (var transformer in Transformers)
                {
                    transformer.Process(ref m_transformPose);
                }

                // This is the rotation left after the transformers ran, so the pivot follows any
                // limit they applied.
                var deltaRotation = m_transformPose.Rotation * Quaternion.Inverse(prevRotation);
                var grabToObject = m_transformPose.Position - m_grabPosition;
                var delta = deltaRotation * grabToObject;
                // Rotating the center about the grab point keeps the grabbed point in place. The
                // offset is taken against the pose position after the transformers.
                var pointPositionStatic = m_grabPosition + delta; //static grabbing point

                positionDelta += pointPositionStatic - m_transformPose.Position;
            }

            if (doMove && AllowedManipulations.HasFlag(TransformFlags.Move))
            {
                var delta = scrollValue * m_panFactor;
                var minDist = 0.1f;
                // Only shrinking is limited. Example: distance 0.3 and delta -0.5 give delta -0.2,
                // so the distance becomes 0.1. If the distance is already below 0.1, the delta
                // becomes 0 and the distance stays. Positive deltas always apply.
                if ((m_distance + delta < minDist) && delta < 0)
                {
                    delta = m_distance > minDist ? -m_distance + minDist : 0;
                }

                m_distance += delta;
                var ray = new Ray(origin, direction);
                var pointPosition = ray.GetPoint(m_distance);
                // The stored grab-to-center offset is turned by the object's rotation since the
                // grab. This keeps the same surface point on the ray, including any rotation from
                // this call.
                var rotationDelta = m_transformPose.Rotation * Quaternion.Inverse(m_startRotationObject);
                var pointToObjectCenterRotated = rotationDelta * m_startPointToObjectCenter;
                positionDelta += pointPosition + pointToObjectCenterRotated - transform.position;

                if (AllowedManipulations.HasFlag(TransformFlags.Rotate))
                {
                    // we want to negate the amount that the surface facing the pointer have rotated around its normal
                    m_transformPose.Rotation *= Quaternion.Euler(
                        new Vector3(0, -m_deltaRotationCamera, 0)
                    );
                }
            }

            if (doPan && AllowedManipulations.HasFlag(TransformFlags.Move))
            {
                // The pointer's y moves the object along the camera's forward axis, not its up
                // axis, so vertical motion pushes or pulls the object.
                positionDelta += deltaPointerPosition.x * m_panFactor * m_mainCamera.transform.right +
                    deltaPointerPosition.y * m_panFactor * m_mainCamera.transform.forward;
            }

            m_transformPose.Position += positionDelta;
            // The transformers run once more on the combined pose before it is written, so their
            // limits hold on the final result.
            foreach (var transformer in Transformers)
            {
                transformer.Process(ref m_transformPose);
            }
            ApplyTargetTransform();

            // Calls that return early for lack of ownership leave the baseline from EnterSelection
            // in place.
            m_deltaRotationCamera = m_mainCamera.transform.eulerAngles.y;
        }

        /// <summary>
        /// No ownership check and no events. The transformers get OnGrab and then see a pose with
        /// the current rotation and scale. DOTween then eases to their result over one second.
        /// </summary>
        public void MoveTo(Vector3 position)
        {
            foreach (var transformer in Transformers)
            {
                transformer.OnGrab();
            }

            var target = new TransformPose(position, transform.rotation, transform.localScale);
            foreach (var transformer in Transformers)
            {
                transformer.Process(ref target);
            }

            transform.DOMove(target.Position, 1f).SetEase(Ease.InOutQuad);
        }

        public void ExitSelection()
        {
            // Only raises the event; the stored grab values stay until the next EnterSelection.
            ObjectManipulationEnded?.Invoke();
        }

        private void ApplyTargetTransform()
        {
            transform.SetPositionAndRotation(m_transformPose.Position, m_transformPose.Rotation);
            transform.localScale = m_transformPose.Scale;
        }

        public void OverrideColliders(List<Collider> colliders) { }

        public void ToggleInteraction(bool doEnable)
        {
            // Disabling the component does not stop direct calls to ProcessInteractable or MoveTo,
            // since neither reads enabled.
            enabled = doEnable;
        }

        public void UpdateColliders() { }
    }
}
