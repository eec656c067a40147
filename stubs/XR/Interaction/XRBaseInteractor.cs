// Stand-in for the XR Interaction Toolkit 2.x base, socket and direct interactors (Unity): an
// interactor registers with the interaction manager while enabled and keeps what it selects and hovers;
// a socket hovers the interactables inside its trigger colliders and selects the first of them; a
// direct interactor takes those it touches while its controller's grip is pressed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.XR.Interaction.Toolkit
{
    /// <summary>
    /// Interactors take part only between OnRegistered and OnUnregistered: OnEnable registers with
    /// the manager it finds or makes, and OnDisable unregisters only from the manager recorded by
    /// OnRegistered. The manager then drives the enter and exit steps through the explicit
    /// interface members, which keep the selected and hovered lists free of duplicates. Both
    /// subclasses find targets through GetTouching's bounds test.
    /// </summary>
    [SelectionBase]
    [DefaultExecutionOrder(XRInteractionUpdateOrder.k_Interactors)]
    public abstract class XRBaseInteractor : MonoBehaviour, IXRSelectInteractor, IXRHoverInteractor
    {
        [SerializeField] private XRInteractionManager m_InteractionManager;
        [SerializeField] private InteractionLayerMask m_InteractionLayers = -1;
        [SerializeField] private Transform m_AttachTransform;
        [SerializeField] private bool m_AllowSelect = true;
        [SerializeField] private bool m_AllowHover = true;

        [SerializeField] private SelectEnterEvent m_SelectEntered = new SelectEnterEvent();
        [SerializeField] private SelectExitEvent m_SelectExited = new SelectExitEvent();
        [SerializeField] private HoverEnterEvent m_HoverEntered = new HoverEnterEvent();
        [SerializeField] private HoverExitEvent m_HoverExited = new HoverExitEvent();

        private readonly List<IXRSelectInteractable> m_InteractablesSelected = new List<IXRSelectInteractable>();
        private readonly List<IXRHoverInteractable> m_InteractablesHovered = new List<IXRHoverInteractable>();
        [NonSerialized] private XRInteractionManager m_RegisteredManager;

        /// <summary>The manager this registers with; when none is set, the scene's (made if missing) on enable.</summary>
        public XRInteractionManager interactionManager
        {
            get => m_InteractionManager;
            set
            {
                m_InteractionManager = value;
                if (m_RegisteredManager != null && m_RegisteredManager != value)
                {
                    m_RegisteredManager.UnregisterInteractor(this);
                    if (isActiveAndEnabled && value != null) value.RegisterInteractor(this);
                }
            }
        }

        public InteractionLayerMask interactionLayers { get => m_InteractionLayers; set => m_InteractionLayers = value; }

        public virtual bool isSelectActive => m_AllowSelect;
        public virtual bool isHoverActive => m_AllowHover;

        public List<IXRSelectInteractable> interactablesSelected => m_InteractablesSelected;
        public IXRSelectInteractable firstInteractableSelected => m_InteractablesSelected.FirstOrDefault();
        public bool hasSelection => m_InteractablesSelected.Count > 0;
        public List<IXRHoverInteractable> interactablesHovered => m_InteractablesHovered;
        public bool hasHover => m_InteractablesHovered.Count > 0;

        public SelectEnterEvent selectEntered { get => m_SelectEntered; set => m_SelectEntered = value; }
        public SelectExitEvent selectExited { get => m_SelectExited; set => m_SelectExited = value; }
        public HoverEnterEvent hoverEntered { get => m_HoverEntered; set => m_HoverEntered = value; }
        public HoverExitEvent hoverExited { get => m_HoverExited; set => m_HoverExited = value; }

        #region Life cycle

        protected virtual void Awake()
        {
            if (m_AttachTransform == null)
            {
                m_AttachTransform = new GameObject($"[{name}] Attach").transform;
                m_AttachTransform.SetParent(transform, false);
            }
        }

        protected virtual void OnEnable()
        {
            if (m_InteractionManager == null) m_InteractionManager = XRInteractionManager.FindOrCreate();
            m_InteractionManager.RegisterInteractor(this);
        }

        protected virtual void OnDisable()
        {
            if (m_RegisteredManager != null) m_RegisteredManager.UnregisterInteractor(this);
        }

        protected virtual void OnDestroy() => OnDisable();

        #endregion

        public virtual Transform GetAttachTransform(IXRInteractable interactable) => m_AttachTransform != null ? m_AttachTransform : transform;

        /// <summary>The interactables this interactor would hover and select now, best first; none unless overridden.</summary>
        public virtual void GetValidTargets(List<IXRInteractable> targets) { }

        /// <summary>Called by the manager in each update phase while registered.</summary>
        public virtual void ProcessInteractor(XRInteractionUpdateOrder.UpdatePhase updatePhase) { }

        /// <summary>
        /// Both always return true in this stub, so the socket and direct interactors never turn
        /// down an interactable here, whereas the toolkit's socket refuses one while it already
        /// holds another.
        /// </summary>
        public virtual bool CanSelect(IXRSelectInteractable interactable) => true;
        public virtual bool CanHover(IXRHoverInteractable interactable) => true;
        public bool IsSelecting(IXRSelectInteractable interactable) => m_InteractablesSelected.Contains(interactable);
        public bool IsHovering(IXRHoverInteractable interactable) => m_InteractablesHovered.Contains(interactable);

        /// <summary>Adds the registered interactables with a collider whose bounds meet this object's enabled trigger colliders, nearest first.</summary>
        protected void GetTouching(List<IXRInteractable> results)
        {
            if (interactionManager == null) return;
            var triggers = GetComponents<Collider>().Where(c => c.enabled && c.isTrigger).ToList();
            if (triggers.Count == 0) return;
            var registered = new List<IXRInteractable>();
            interactionManager.GetRegisteredInteractables(registered);
            var center = GetAttachTransform(null).position;
            results.AddRange(registered
                .Where(i => i.colliders.Any(c => c != null && c.enabled && triggers.Any(t => t.bounds.Intersects(c.bounds))))
                .OrderBy(i => (i.transform.position - center).sqrMagnitude));
        }

        #region Interaction steps

        protected virtual void OnRegistered(InteractorRegisteredEventArgs args) => m_RegisteredManager = args.manager;

        protected virtual void OnUnregistered(InteractorUnregisteredEventArgs args)
        {
            if (m_RegisteredManager == args.manager) m_RegisteredManager = null;
        }

        protected virtual void OnSelectEntering(SelectEnterEventArgs args)
        {
            if (!m_InteractablesSelected.Contains(args.interactableObject)) m_InteractablesSelected.Add(args.interactableObject);
        }

        protected virtual void OnSelectEntered(SelectEnterEventArgs args) => m_SelectEntered?.Invoke(args);

        protected virtual void OnSelectExiting(SelectExitEventArgs args) => m_InteractablesSelected.Remove(args.interactableObject);

        protected virtual void OnSelectExited(SelectExitEventArgs args) => m_SelectExited?.Invoke(args);

        protected virtual void OnHoverEntering(HoverEnterEventArgs args)
        {
            if (!m_InteractablesHovered.Contains(args.interactableObject)) m_InteractablesHovered.Add(args.interactableObject);
        }

        protected virtual void OnHoverEntered(HoverEnterEventArgs args) => m_HoverEntered?.Invoke(args);

        protected virtual void OnHoverExiting(HoverExitEventArgs args) => m_InteractablesHovered.Remove(args.interactableObject);

        protected virtual void OnHoverExited(HoverExitEventArgs args) => m_HoverExited?.Invoke(args);

        void IXRInteractor.OnRegistered(InteractorRegisteredEventArgs args) => OnRegistered(args);
        void IXRInteractor.OnUnregistered(InteractorUnregisteredEventArgs args) => OnUnregistered(args);
        void IXRSelectInteractor.OnSelectEntering(SelectEnterEventArgs args) => OnSelectEntering(args);
        void IXRSelectInteractor.OnSelectEntered(SelectEnterEventArgs args) => OnSelectEntered(args);
        void IXRSelectInteractor.OnSelectExiting(SelectExitEventArgs args) => OnSelectExiting(args);
        void IXRSelectInteractor.OnSelectExited(SelectExitEventArgs args) => OnSelectExited(args);
        void IXRHoverInteractor.OnHoverEntering(HoverEnterEventArgs args) => OnHoverEntering(args);
        void IXRHoverInteractor.OnHoverEntered(HoverEnterEventArgs args) => OnHoverEntered(args);
        void IXRHoverInteractor.OnHoverExiting(HoverExitEventArgs args) => OnHoverExiting(args);
        void IXRHoverInteractor.OnHoverExited(HoverExitEventArgs args) => OnHoverExited(args);

        #endregion
    }

    /// <summary>
    /// Holds one interactable. Its valid targets are the registered interactables with a collider whose
    /// bounds meet one of the socket's trigger colliders, nearest first; the manager hovers those and
    /// the socket selects the first while socketActive. Hovers of interactables that left end each frame.
    /// </summary>
    public class XRSocketInteractor : XRBaseInteractor
    {
        [SerializeField] private bool m_SocketActive = true;

        private readonly List<IXRInteractable> m_Inside = new List<IXRInteractable>();

        public bool socketActive { get => m_SocketActive; set => m_SocketActive = value; }

        public override bool isSelectActive => base.isSelectActive && m_SocketActive;

        /// <summary>
        /// Targets come from a fresh bounds-overlap test on each call in this stub; the toolkit's
        /// socket instead tracks the colliders reported by its trigger enter and exit callbacks.
        /// </summary>
        public override void GetValidTargets(List<IXRInteractable> targets)
        {
            FindInside();
            targets.AddRange(m_Inside);
        }

        public override void ProcessInteractor(XRInteractionUpdateOrder.UpdatePhase updatePhase)
        {
            base.ProcessInteractor(updatePhase);
            if (updatePhase != XRInteractionUpdateOrder.UpdatePhase.Dynamic || interactionManager == null) return;
            foreach (var hovered in interactablesHovered.ToList())
            {
                if (!m_Inside.Contains(hovered)) interactionManager.HoverExit(this, hovered);
            }
        }

        private void FindInside()
        {
            m_Inside.Clear();
            GetTouching(m_Inside);
        }
    }

    /// <summary>
    /// A hand's grabber: its valid targets are the interactables touching its trigger colliders, and
    /// it selects while the XR controller it sits on presses select (the grip).
    /// </summary>
    public class XRDirectInteractor : XRBaseInteractor
    {
        private XRBaseController m_Controller;

        public override bool isSelectActive => base.isSelectActive && m_Controller != null && m_Controller.selectInteractionState.active;

        protected override void Awake()
        {
            base.Awake();
            m_Controller = GetComponentInParent<XRBaseController>();
        }

        /// <summary>
        /// As with the socket, touching here is a bounds-overlap test, not the toolkit's tracking
        /// of trigger contacts.
        /// </summary>
        public override void GetValidTargets(List<IXRInteractable> targets) => GetTouching(targets);
    }
}
