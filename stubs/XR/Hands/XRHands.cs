// Stand-in for XR Hands (Unity, UnityEngine.XR.Hands): a hand subsystem whose hands report the tracking
// and joint poses the host feeds, and a skeleton driver that poses joint transforms from them.
using System;
using System.Collections.Generic;

namespace UnityEngine.XR.Hands
{
    public enum Handedness { Invalid = 0, Left = 1, Right = 2 }

    public enum XRHandJointID
    {
        Invalid = 0,
        BeginMarker = 1,
        Wrist = 1, Palm = 2,
        ThumbMetacarpal = 3, ThumbProximal = 4, ThumbDistal = 5, ThumbTip = 6,
        IndexMetacarpal = 7, IndexProximal = 8, IndexIntermediate = 9, IndexDistal = 10, IndexTip = 11,
        MiddleMetacarpal = 12, MiddleProximal = 13, MiddleIntermediate = 14, MiddleDistal = 15, MiddleTip = 16,
        RingMetacarpal = 17, RingProximal = 18, RingIntermediate = 19, RingDistal = 20, RingTip = 21,
        LittleMetacarpal = 22, LittleProximal = 23, LittleIntermediate = 24, LittleDistal = 25, LittleTip = 26,
        EndMarker = 27
    }

    [Flags]
    public enum XRHandJointTrackingState { None = 0, Pose = 1 << 0 }

    /// <summary>The live state of one hand, shared by the XRHand values handed out for it.</summary>
    internal sealed class HandState
    {
        public readonly Handedness handedness;
        public readonly Pose?[] joints = new Pose?[XRHandJointID.EndMarker - XRHandJointID.BeginMarker];
        public bool tracked;
        public Pose rootPose = Pose.identity;

        public HandState(Handedness handedness) { this.handedness = handedness; }
    }

    public readonly struct XRHandJoint
    {
        private readonly HandState m_hand;

        internal XRHandJoint(HandState hand, XRHandJointID id)
        {
            m_hand = hand;
            this.id = id;
        }

        public XRHandJointID id { get; }
        public Handedness handedness => m_hand?.handedness ?? Handedness.Invalid;

        public XRHandJointTrackingState trackingState => TryGetPose(out _) ? XRHandJointTrackingState.Pose : XRHandJointTrackingState.None;

        /// <summary>The joint's pose in XR origin space; false while the hand is untracked or the joint has no pose.</summary>
        public bool TryGetPose(out Pose pose)
        {
            pose = Pose.identity;
            if (m_hand == null || !m_hand.tracked || id < XRHandJointID.BeginMarker || id >= XRHandJointID.EndMarker) return false;
            var stored = m_hand.joints[id - XRHandJointID.BeginMarker];
            if (!stored.HasValue) return false;
            pose = stored.Value;
            return true;
        }
    }

    /// <summary>A hand of the subsystem; the default value is an untracked hand of Invalid handedness.</summary>
    public readonly struct XRHand
    {
        private readonly HandState m_state;

        internal XRHand(HandState state) { m_state = state; }

        public Handedness handedness => m_state?.handedness ?? Handedness.Invalid;
        public bool isTracked => m_state != null && m_state.tracked;
        public Pose rootPose => m_state?.rootPose ?? Pose.identity;

        public XRHandJoint GetJoint(XRHandJointID jointId) => new XRHandJoint(m_state, jointId);

        public override string ToString() => $"{handedness} hand ({(isTracked ? "tracked" : "untracked")})";
    }

    /// <summary>
    /// A hand subsystem. Creating one makes it findable through SubsystemManager.GetSubsystems (as
    /// creating it from its descriptor does) until Destroy. Hands report tracked only while the
    /// subsystem runs, since only a running provider updates them. The host feeds the hands with
    /// SetHandTracked and SetJointPose.
    /// </summary>
    public class XRHandSubsystem : ISubsystem
    {
        private readonly HandState m_left = new HandState(Handedness.Left);
        private readonly HandState m_right = new HandState(Handedness.Right);
        private bool m_leftFed, m_rightFed;

        public XRHandSubsystem() { SubsystemManager.AddSubsystem(this); }

        public event Action<XRHand> trackingAcquired;
        public event Action<XRHand> trackingLost;

        public bool running { get; private set; }
        public XRHand leftHand => new XRHand(m_left);
        public XRHand rightHand => new XRHand(m_right);

        public void Start()
        {
            if (running) return;
            running = true;
            Apply(m_left, m_leftFed);
            Apply(m_right, m_rightFed);
        }

        public void Stop()
        {
            if (!running) return;
            running = false;
            Apply(m_left, false);
            Apply(m_right, false);
        }

        public void Destroy()
        {
            Stop();
            SubsystemManager.RemoveSubsystem(this);
        }

        /// <summary>Host-facing: whether the device tracks the hand now.</summary>
        public void SetHandTracked(Handedness handedness, bool tracked)
        {
            if (handedness == Handedness.Left) m_leftFed = tracked;
            else if (handedness == Handedness.Right) m_rightFed = tracked;
            else throw new ArgumentException("A hand is Left or Right.", nameof(handedness));
            if (running) Apply(Hand(handedness), tracked);
        }

        /// <summary>Host-facing: a joint's pose in XR origin space; the wrist's pose is also the hand's root pose.</summary>
        public void SetJointPose(Handedness handedness, XRHandJointID jointId, Pose pose)
        {
            if (jointId < XRHandJointID.BeginMarker || jointId >= XRHandJointID.EndMarker) throw new ArgumentOutOfRangeException(nameof(jointId));
            var hand = Hand(handedness);
            hand.joints[jointId - XRHandJointID.BeginMarker] = pose;
            if (jointId == XRHandJointID.Wrist) hand.rootPose = pose;
        }

        private HandState Hand(Handedness handedness)
        {
            if (handedness == Handedness.Left) return m_left;
            if (handedness == Handedness.Right) return m_right;
            throw new ArgumentException("A hand is Left or Right.", nameof(handedness));
        }

        private void Apply(HandState hand, bool tracked)
        {
            if (hand.tracked == tracked) return;
            hand.tracked = tracked;
            if (tracked) trackingAcquired?.Invoke(new XRHand(hand));
            else trackingLost?.Invoke(new XRHand(hand));
        }
    }

    [Serializable]
    public class JointToTransformReference
    {
        [SerializeField] private XRHandJointID m_XRHandJointID;
        [SerializeField] private Transform m_JointTransform;

        public XRHandJointID xrHandJointID { get => m_XRHandJointID; set => m_XRHandJointID = value; }
        public Transform jointTransform { get => m_JointTransform; set => m_JointTransform = value; }
    }

    /// <summary>
    /// Poses the referenced joint transforms each frame from the first hand subsystem's hand of the
    /// chosen handedness, while it is tracked. Joint poses are in XR origin space, taken here as the
    /// space of this object's parent. (The package reads the handedness from an XRHandTrackingEvents
    /// component; the stand-in keeps it on the driver.)
    /// </summary>
    public class XRHandSkeletonDriver : MonoBehaviour
    {
        [SerializeField] private Handedness m_Handedness = Handedness.Left;
        [SerializeField] private List<JointToTransformReference> m_JointTransformReferences = new List<JointToTransformReference>();

        private readonly List<XRHandSubsystem> m_subsystems = new List<XRHandSubsystem>();

        public Handedness handedness { get => m_Handedness; set => m_Handedness = value; }

        protected virtual void Update()
        {
            SubsystemManager.GetSubsystems(m_subsystems);
            if (m_subsystems.Count == 0) return;
            var hand = m_Handedness == Handedness.Right ? m_subsystems[0].rightHand : m_subsystems[0].leftHand;
            if (!hand.isTracked) return;

            var space = transform.parent;
            foreach (var reference in m_JointTransformReferences)
            {
                if (reference?.jointTransform == null || !hand.GetJoint(reference.xrHandJointID).TryGetPose(out var pose)) continue;
                if (space != null) pose = pose.GetTransformedBy(space);
                reference.jointTransform.SetPositionAndRotation(pose.position, pose.rotation);
            }
        }
    }
}
