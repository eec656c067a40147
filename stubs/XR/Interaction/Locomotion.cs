// Stand-in for the XR Interaction Toolkit 2.x locomotion (Unity): the locomotion system grants one
// provider at a time the right to move the XR origin; the teleportation provider moves it to queued
// teleport requests, after its delay, and reports the begin and end of each move.
using System;
using Unity.XR.CoreUtils;

namespace UnityEngine.XR.Interaction.Toolkit
{
    public enum RequestResult { Success, Busy, Error }

    /// <summary>
    /// Hands exclusive use of the XR origin to one provider at a time; an exclusive use left open longer
    /// than the timeout is taken back.
    /// </summary>
    [DefaultExecutionOrder(XRInteractionUpdateOrder.k_LocomotionProviders - 1)]
    public class LocomotionSystem : MonoBehaviour
    {
        [SerializeField] private float m_Timeout = 10f;
        [SerializeField] private XROrigin m_XROrigin;

        [NonSerialized] private LocomotionProvider m_CurrentExclusiveProvider;
        [NonSerialized] private float m_TimeMadeExclusive;

        public float timeout { get => m_Timeout; set => m_Timeout = value; }
        public XROrigin xrOrigin { get => m_XROrigin; set => m_XROrigin = value; }
        public bool busy => m_CurrentExclusiveProvider != null;

        protected virtual void Awake()
        {
            if (m_XROrigin == null) m_XROrigin = FindObjectOfType<XROrigin>();
        }

        protected virtual void Update()
        {
            if (busy && Time.time > m_TimeMadeExclusive + m_Timeout) m_CurrentExclusiveProvider = null;
        }

        public RequestResult RequestExclusiveOperation(LocomotionProvider provider)
        {
            if (provider == null) return RequestResult.Error;
            if (m_CurrentExclusiveProvider != null) return m_CurrentExclusiveProvider == provider ? RequestResult.Success : RequestResult.Busy;
            m_CurrentExclusiveProvider = provider;
            m_TimeMadeExclusive = Time.time;
            return RequestResult.Success;
        }

        public RequestResult FinishExclusiveOperation(LocomotionProvider provider)
        {
            if (provider == null || m_CurrentExclusiveProvider == null) return RequestResult.Error;
            if (m_CurrentExclusiveProvider != provider) return RequestResult.Error;
            m_CurrentExclusiveProvider = null;
            return RequestResult.Success;
        }
    }

    [DefaultExecutionOrder(XRInteractionUpdateOrder.k_LocomotionProviders)]
    public abstract class LocomotionProvider : MonoBehaviour
    {
        [SerializeField] private LocomotionSystem m_System;

        /// <summary>The locomotion system; the scene's on Awake when none is set.</summary>
        public LocomotionSystem system { get => m_System; set => m_System = value; }

        /// <summary>Raised once the provider has the origin and before it moves it.</summary>
        public event Action<LocomotionSystem> beginLocomotion;

        /// <summary>Raised after the provider has moved the origin and given it back.</summary>
        public event Action<LocomotionSystem> endLocomotion;

        protected virtual void Awake()
        {
            if (m_System == null) m_System = FindObjectOfType<LocomotionSystem>();
        }

        protected bool CanBeginLocomotion() => m_System != null && !m_System.busy;

        protected bool BeginLocomotion()
        {
            if (m_System == null || m_System.RequestExclusiveOperation(this) != RequestResult.Success) return false;
            beginLocomotion?.Invoke(m_System);
            return true;
        }

        protected bool EndLocomotion()
        {
            if (m_System == null || m_System.FinishExclusiveOperation(this) != RequestResult.Success) return false;
            endLocomotion?.Invoke(m_System);
            return true;
        }
    }

    /// <summary>How a teleport turns the origin.</summary>
    public enum MatchOrientation { WorldSpaceUp, TargetUp, TargetUpAndForward, None }

    public struct TeleportRequest
    {
        public Vector3 destinationPosition;
        public Quaternion destinationRotation;
        public MatchOrientation matchOrientation;
    }

    /// <summary>
    /// Carries out the queued teleport request once the locomotion system grants it the origin and
    /// its delay has passed: turns the origin as the request asks, then moves it so the camera
    /// stands at the destination at its current height.
    /// </summary>
    public class TeleportationProvider : LocomotionProvider
    {
        /// <summary>Seconds between the begin of the locomotion and the move.</summary>
        [SerializeField] private float m_DelayTime;

        [NonSerialized] private TeleportRequest m_CurrentRequest;
        [NonSerialized] private bool m_ValidRequest;
        [NonSerialized] private bool m_HasExclusiveLocomotion;
        [NonSerialized] private float m_TimeStarted;

        protected TeleportRequest currentRequest { get => m_CurrentRequest; set => m_CurrentRequest = value; }
        protected bool validRequest { get => m_ValidRequest; set => m_ValidRequest = value; }

        public virtual bool QueueTeleportRequest(TeleportRequest teleportRequest)
        {
            m_CurrentRequest = teleportRequest;
            m_ValidRequest = true;
            return true;
        }

        protected virtual void Update()
        {
            if (!m_ValidRequest) return;
            if (!m_HasExclusiveLocomotion)
            {
                if (!BeginLocomotion()) return;
                m_HasExclusiveLocomotion = true;
                m_TimeStarted = Time.time;
            }
            if (m_DelayTime > 0f && Time.time - m_TimeStarted < m_DelayTime) return;

            var origin = system.xrOrigin;
            if (origin != null)
            {
                var rotation = m_CurrentRequest.destinationRotation;
                switch (m_CurrentRequest.matchOrientation)
                {
                    case MatchOrientation.WorldSpaceUp:
                        origin.MatchOriginUp(Vector3.up);
                        break;
                    case MatchOrientation.TargetUp:
                        origin.MatchOriginUp(rotation * Vector3.up);
                        break;
                    case MatchOrientation.TargetUpAndForward:
                        origin.MatchOriginUpCameraForward(rotation * Vector3.up, rotation * Vector3.forward);
                        break;
                }
                var height = origin.Origin.transform.up * origin.CameraInOriginSpaceHeight;
                origin.MoveCameraToWorldLocation(m_CurrentRequest.destinationPosition + height);
            }

            EndLocomotion();
            m_HasExclusiveLocomotion = false;
            m_ValidRequest = false;
        }
    }
}
