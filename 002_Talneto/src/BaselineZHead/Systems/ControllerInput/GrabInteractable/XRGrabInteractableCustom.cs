/*
 * Makes an object grabbable by one or more XR interactors and drives its pose from them, but only
 * after a network ownership request for the object succeeds. On each selection it gives the
 * interactor a pivot child, moved to the interactor's attach pose whenever the toolkit asks for
 * the attach transform, and an anchor child marking where the grab began. It then re-initializes
 * the move, rotate and scale logic from the current pose and the current set of selectors. Each
 * dynamic update phase rebuilds the pose from the transform, lets the allowed logics change
 * rotation, scale and position in that order with the custom transformers run after each,
 * optionally smooths toward the result, and writes it back. Releases re-initialize the logic for
 * the interactors still holding and raise events when the first grab starts and the last one ends.
 */
using Talneto.BaselineZ.Geology.Core;
using Talneto.BaselineZ.Platform.Systems.ObjectManipulation;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

namespace Talneto.BaselineZHead.Systems.ControllerInput.GrabInteractable
{
    public class XRGrabInteractableCustom : XRBaseInteractable, IObjectManipulator
    {
        /// <summary>
        /// Each transformer gets OnGrab on every select enter, not only the first, and Process
        /// after each allowed step in ProcessInteractable; with all three flags set it runs three
        /// times a frame, each time on the pose as changed so far.
        /// </summary>
        [field: SerializeField] public List<CustomTransformer> Transformers { get; set; } = new List<CustomTransformer>();
        /// <summary>
        /// Gates which of the three steps run in ProcessInteractable; a step whose flag is missing
        /// leaves that part of the pose as read from the transform.
        /// </summary>
        public TransformFlags AllowedManipulations { get; set; }

        /// <summary>
        /// Same list the toolkit registers; changing it needs a re-register, as OverrideColliders
        /// and UpdateColliders do.
        /// </summary>
        public List<Collider> Colliders => colliders;

        /// <summary>
        /// Started fires only for the first selector and Ended only when the last leaves; the hover
        /// events fire once per interactor entering or leaving hover.
        /// </summary>
        public event Action ObjectManipulationStarted;
        public event Action ObjectManipulationEnded;
        public event Action ObjectHoverStarted;
        public event Action ObjectHoverEnded;

        [SerializeField] [Range(0f, 1f)]
        [Tooltip("Enter amount representing amount of smoothing to apply to the movement. Smoothing of 0 means no smoothing. Max value means no change to value.")]
        private float m_moveLerpTime = 0.001f;

        [SerializeField] [Range(0f, 1f)]
        [Tooltip("Enter amount representing amount of smoothing to apply to the rotation. Smoothing of 0 means no smoothing. Max value means no change to value.")]
        private float m_rotateLerpTime = 0.001f;

        [SerializeField] [Range(0f, 1f)]
        [Tooltip("Enter amount representing amount of smoothing to apply to the scale. Smoothing of 0 means no smoothing. Max value means no change to value.")]
        private float m_scaleLerpTime = 0.001f;

        [SerializeField]
        [Tooltip("Frame-rate independent smoothing for far interactions. Far smoothing is enabled by default.")]
        bool m_smoothingFar;

        [SerializeField]
        [Tooltip("Frame-rate independent smoothing for near interactions. Note that enabling near smoothing may be perceived as being 'disconnected' from the hand.")]
        bool m_smoothingNear;
        private TransformPose m_transformPose;
        private MoveLogic m_moveLogic = new MoveLogic();
        private RotateLogic m_rotationLogic = new RotateLogic();
        private ScaleLogic m_scaleLogic = new ScaleLogic();
        /// <summary>
        /// One pivot child per selecting interactor, created on select enter and destroyed on
        /// select exit.
        /// </summary>
        private Dictionary<IXRInteractor, Transform> m_dynamicTransforms = new Dictionary<IXRInteractor, Transform>();
        /// <summary>
        /// One anchor child per interactor that has ever selected; it is not removed on exit, so a
        /// later grab by the same interactor reuses it.
        /// </summary>
        private Dictionary<IXRInteractor, Transform> m_anchorTransforms = new Dictionary<IXRInteractor, Transform>();
        /// <summary>
        /// Set by ToggleInteraction; while true, selection still happens but ProcessInteractable
        /// writes no pose.
        /// </summary>
        private bool m_isLocked = false;
        /// <summary>
        /// False from the start of each select enter until that grab's ownership request completes
        /// with true.
        /// </summary>
        private bool m_isOwner = false;
        private DefaultTransformSmoothingLogicCustom m_smoothingLogic = new DefaultTransformSmoothingLogicCustom();

        public bool SmoothingFar
        {
            get => m_smoothingFar;
            set => m_smoothingFar = value;
        }

        public bool SmoothingNear
        {
            get => m_smoothingNear;
            set => m_smoothingNear = value;
        }

        public float MoveLerpTime
        {
            get => m_moveLerpTime;
            set => m_moveLerpTime = value;
        }

        public float RotateLerpTime
        {
            get => m_rotateLerpTime;
            set => m_rotateLerpTime = value;
        }

        public float ScaleLerpTime
        {
            get => m_scaleLerpTime;
            set => m_scaleLerpTime = value;
        }

        /// <summary>
        /// With both flags at their false defaults this is true, so smoothing applies; it is false
        /// only when far smoothing is on and near smoothing is off.
        /// </summary>
        bool ShouldSmooth => SmoothingNear || !SmoothingFar;

        /// <summary>
        /// True only when exactly one interactor holds the object and it is a socket; then the pose
        /// is applied without smoothing.
        /// </summary>
        bool SelectedBySocket
        {
            get
            {
                if (interactorsSelecting.Count != 1)
                {
                    return false;
                }

                return interactorsSelecting[0] is XRSocketInteractor;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Multiple selection lets several interactors hold the object at once; the logic
            // setups receive the whole interactorsSelecting list.
            selectMode = InteractableSelectMode.Multiple;
        }

        protected override void Reset()
        {
            // Applies the same mode when the component is reset in the editor.
            selectMode = InteractableSelectMode.Multiple;
        }

        public void ToggleInteraction(bool doEnable)
        {
            // GetComponentsInParent on the parent includes the parent itself and its ancestors,
            // inactive ones too, but not this object.
            var parentInteractables = transform.parent != null ? transform.parent.GetComponentsInParent<IXRInteractable>(true) : new IXRInteractable[0];
            // With no interactable above, neither registration nor enabled changes; only the lock
            // flag below is set.
            if (parentInteractables.Length > 0)
            {
                // Parents are unregistered first and re-registered last, so this object's own
                // registration or removal happens while none of them is registered.
                parentInteractables.ForEach(x => interactionManager.UnregisterInteractable(x));

                if (doEnable)
                {
                    interactionManager.RegisterInteractable(this);
                    enabled = true;
                }
                else
                {
                    interactionManager.UnregisterInteractable(this);
                    enabled = false;
                }

                parentInteractables.ForEach(x => interactionManager.RegisterInteractable(x));
            }
            // Set in both branches, so locking applies even when registration was not touched.
            m_isLocked = !doEnable;
        }

        public void OverrideColliders(List<Collider> colliders)
        {
            // Unregistering before the swap and registering after lets the manager pick up the new
            // collider set.
            interactionManager.UnregisterInteractable(this);
            // The list is cleared before the argument is read, so the argument must be a separate
            // list; passing Colliders itself would leave it empty.
            base.colliders.Clear();

            foreach (var collider in colliders)
            {
                base.colliders.Add(collider);
            }

            interactionManager.RegisterInteractable(this);
        }

        /// <summary>
        /// Forces a close and re-open to refresh the attached colliders.
        /// </summary>
        public void UpdateColliders()
        {
            // A disabled component is left alone, so this call never registers it.
            if (enabled)
            {
                interactionManager.UnregisterInteractable(this);
                interactionManager.RegisterInteractable(this);
            }
        }

        public override Transform GetAttachTransform(IXRInteractor interactor)
        {
            // For an interactor without a pivot, that is one not currently selecting, the object's
            // own transform is the attach point.
            Transform attachPoint = transform;
            if (m_dynamicTransforms.TryGetValue(interactor, out var pivot))
            {
                attachPoint = pivot;
                var interactorAttachTransform = interactor.GetAttachTransform(this);
                // Snapping the pivot to the interactor's attach pose on every call makes the
                // attach point coincide with the interactor, whatever the grab offset.
                attachPoint.SetPositionAndRotation(interactorAttachTransform.position, interactorAttachTransform.rotation);
            }
            return attachPoint;
        }

        protected override async void OnSelectEntering(SelectEnterEventArgs args)
        {
            m_isOwner = false;
            // The flag is cleared before the ownership request, so ProcessInteractable skips every
            // update until the request succeeds. The selection is set up at once, before the
            // toolkit's OnSelectEntered; only the flag waits for the request, at the end.
            var ownership = Talneto.BaselineZ.Platform.Unity.Utils.Singleton<Talneto.BaselineZ.Platform.Unity.Networking.GenericNetworkManager>.Instance.RequestOwnership(gameObject, 5);

            // The anchor check passes only on an interactor's first grab, since anchors outlive
            // releases; pivots are made anew on each grab.
            if (!m_dynamicTransforms.ContainsKey(args.interactorObject))
            {
                var pivot = new GameObject().transform;
                pivot.SetParent(transform);
                m_dynamicTransforms.Add(args.interactorObject, pivot);
            }

            if (!m_anchorTransforms.ContainsKey(args.interactorObject))
            {
                var anchor = new GameObject().transform;
                anchor.SetParent(transform);
                m_anchorTransforms.Add(args.interactorObject, anchor);
            }

            if (m_anchorTransforms.TryGetValue(args.interactorObject, out var anchorTransform))
            {
                // Only position is copied; the anchor's rotation stays as created.
                anchorTransform.transform.position = args.interactorObject.GetAttachTransform(this).position;
            }

            foreach (var transformer in Transformers)
            {
                transformer.OnGrab();
            }

            // Read before base.OnSelectEntering adds the interactor, so not yet selected means
            // this is the first selector.
            var hasFirstSelect = !isSelected;

            if (hasFirstSelect)
            {
                ObjectManipulationStarted?.Invoke();
            }

            base.OnSelectEntering(args);
            // The await hands control back to the toolkit; a false result keeps the object from
            // being driven by this grab.
            m_isOwner = await ownership;
        }

        protected override void OnSelectEntered(SelectEnterEventArgs args)
        {
            base.OnSelectEntered(args);

            // Runs after the base call, so interactorsSelecting already includes the new
            // interactor and each logic restarts from the current pose with the full set.
            m_transformPose = new TransformPose(transform.position, transform.rotation, transform.localScale);

            m_scaleLogic.Setup(interactorsSelecting, this, m_transformPose);
            m_rotationLogic.Setup(interactorsSelecting, this, m_transformPose);
            m_moveLogic.Setup(interactorsSelecting, this, m_transformPose);
        }

        public override void ProcessInteractable(XRInteractionUpdateOrder.UpdatePhase updatePhase)
        {
            // Returning before the base call skips the toolkit's own processing for this
            // interactable as well.
            if (!m_isOwner)
            {
                return;
            }
            base.ProcessInteractable(updatePhase);

            if (!isSelected || m_isLocked)
            {
                return;
            }

            if (updatePhase == XRInteractionUpdateOrder.UpdatePhase.Dynamic)
            {
                // Rebuilt from the transform every frame, so each logic's Update gets the pose as
                // last written, not the grab pose.
                m_transformPose = new TransformPose(transform.position, transform.rotation, transform.localScale);

                if (AllowedManipulations.HasFlag(TransformFlags.Rotation))
                {
                    // Rotation goes first and scale second, so the move step sees the rotation and
                    // scale already computed for this frame.
                    m_transformPose.Rotation = m_rotationLogic.Update(interactorsSelecting, this, m_transformPose);
                    foreach (var transformer in Transformers)
                    {
                        transformer.Process(ref m_transformPose);
                    }
                }

                if (AllowedManipulations.HasFlag(TransformFlags.Scale))
                {
                    m_transformPose.Scale = m_scaleLogic.Update(interactorsSelecting, this, m_transformPose);
                    foreach (var transformer in Transformers)
                    {
                        transformer.Process(ref m_transformPose);
                    }
                }

                if (AllowedManipulations.HasFlag(TransformFlags.Move))
                {
                    m_transformPose.Position = m_moveLogic.Update(interactorsSelecting, this, m_transformPose);
                    foreach (var transformer in Transformers)
                    {
                        transformer.Process(ref m_transformPose);
                    }
                }
                // Called inside the Dynamic branch only, so other phases never write the
                // transform.
                ApplyTargetTransform();
            }
        }

        protected override void OnSelectExited(SelectExitEventArgs args)
        {
            base.OnSelectExited(args);
            // The hands still holding start over from the pose at this moment.
            m_transformPose = new TransformPose(transform.position, transform.rotation, transform.localScale);
            m_scaleLogic.Setup(interactorsSelecting, this, m_transformPose);
            m_rotationLogic.Setup(interactorsSelecting, this, m_transformPose);
            m_moveLogic.Setup(interactorsSelecting, this, m_transformPose);

            // Only the pivot is removed; the anchor stays for GetAttachOriginTransform.
            if (m_dynamicTransforms.TryGetValue(args.interactorObject, out var toRemove))
            {
                Destroy(toRemove.gameObject);
                m_dynamicTransforms.Remove(args.interactorObject);
            }

            // Read after base.OnSelectExited removed the interactor, so not selected means none
            // remain.
            var hasLastSelect = !isSelected;

            if (hasLastSelect)
            {
                ObjectManipulationEnded?.Invoke();
            }
        }

        void ApplyTargetTransform()
        {
            var modifiedTransformFlagsCustom = TransformFlags.None;
            ModifyTargetPose(ref m_transformPose, ref modifiedTransformFlagsCustom);

            // Position and rotation are set together, then scale, from the possibly smoothed pose.
            transform.SetPositionAndRotation(m_transformPose.Position, m_transformPose.Rotation);
            transform.localScale = m_transformPose.Scale;
        }

        void ModifyTargetPose(ref TransformPose targetPose, ref TransformFlags modifiedTransformFlagsCustom)
        {
            // This single flag gates position, rotation and scale alike, and socket holds are
            // never smoothed.
            var shouldSmoothPosition = ShouldSmooth && m_smoothingLogic != null && !SelectedBySocket;

            // Each smooth call moves from the current transform value toward the target using its
            // lerp time and the frame's delta time; with smoothing off the target passes through
            // unchanged.
            targetPose.Position = shouldSmoothPosition
                ? m_smoothingLogic.SmoothPosition(transform.position, targetPose.Position, m_moveLerpTime, Time.deltaTime)
                : targetPose.Position;

            targetPose.Rotation = shouldSmoothPosition
                ? m_smoothingLogic.SmoothRotation(transform.rotation, targetPose.Rotation, m_rotateLerpTime, Time.deltaTime)
                : targetPose.Rotation;

            targetPose.Scale = shouldSmoothPosition
                ? m_smoothingLogic.SmoothScale(transform.localScale, targetPose.Scale, m_scaleLerpTime, Time.deltaTime)
                : targetPose.Scale;
        }

        protected override void OnHoverEntering(HoverEnterEventArgs args)
        {
            base.OnHoverEntering(args);
            // Raised on every hover enter, so two interactors hovering raise it twice.
            ObjectHoverStarted?.Invoke();
        }

        protected override void OnHoverExited(HoverExitEventArgs args)
        {
            base.OnHoverExited(args);
            ObjectHoverEnded?.Invoke();
        }

        public Transform GetAttachOriginTransform(IXRInteractor lineRenderableAsSelectInteractor)
        {
            // Returns the anchor placed where this interactor last grabbed, which persists after
            // release; interactors that never selected get the object's own transform.
            if (m_anchorTransforms.TryGetValue(lineRenderableAsSelectInteractor, out var anchorTransform))
            {
                return anchorTransform;
            }
            return transform;
        }
    }
}
