// Stand-in for the XR Interaction Toolkit 2.x base interactable (Unity): registers with the interaction
// manager while enabled and keeps the selecting and hovering interactors, calling the overridable
// entering/entered/exiting/exited steps and raising the interaction events.
using System;
using System.Collections.Generic;

namespace UnityEngine.XR.Interaction.Toolkit
{
    /// <summary>
    /// The manager calls the explicit interface methods, which forward to the protected virtual
    /// steps, so subclasses override those steps. Each entering step updates its list before the
    /// matching entered step runs, and each exiting step does so before the exited step. That order
    /// is why the first-select, first-hover, last-select-exit and last-hover-exit events fire on a
    /// count of one or zero. Unregistering goes through the manager recorded by OnRegistered, not
    /// the interactionManager field.
    /// </summary>
    [SelectionBase]
    [DefaultExecutionOrder(XRInteractionUpdateOrder.k_Interactables)]
    public abstract class XRBaseInteractable : MonoBehaviour, IXRSelectInteractable, IXRHoverInteractable
    {
        [SerializeField] private XRInteractionManager m_InteractionManager;
        [SerializeField] private List<Collider> m_Colliders = new List<Collider>();
        [SerializeField] private InteractionLayerMask m_InteractionLayers = 1;
        [SerializeField] private InteractableSelectMode m_SelectMode = InteractableSelectMode.Single;

        [SerializeField] private SelectEnterEvent m_FirstSelectEntered = new SelectEnterEvent();
        [SerializeField] private SelectExitEvent m_LastSelectExited = new SelectExitEvent();
        [SerializeField] private SelectEnterEvent m_SelectEntered = new SelectEnterEvent();
        [SerializeField] private SelectExitEvent m_SelectExited = new SelectExitEvent();
        [SerializeField] private HoverEnterEvent m_FirstHoverEntered = new HoverEnterEvent();
        [SerializeField] private HoverExitEvent m_LastHoverExited = new HoverExitEvent();
        [SerializeField] private HoverEnterEvent m_HoverEntered = new HoverEnterEvent();
        [SerializeField] private HoverExitEvent m_HoverExited = new HoverExitEvent();

        private readonly List<IXRSelectInteractor> m_InteractorsSelecting = new List<IXRSelectInteractor>();
        private readonly List<IXRHoverInteractor> m_InteractorsHovering = new List<IXRHoverInteractor>();
        [NonSerialized] private IXRSelectInteractor m_FirstInteractorSelecting;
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
                    Unregister();
                    if (isActiveAndEnabled) Register();
                }
            }
        }

        /// <summary>The colliders that stand for this interactable; filled from its children on Awake when empty.</summary>
        public List<Collider> colliders => m_Colliders;

        public InteractionLayerMask interactionLayers { get => m_InteractionLayers; set => m_InteractionLayers = value; }
        public InteractableSelectMode selectMode { get => m_SelectMode; set => m_SelectMode = value; }

        public List<IXRSelectInteractor> interactorsSelecting => m_InteractorsSelecting;

        /// <summary>The interactor that began the current selection; null while not selected.</summary>
        public IXRSelectInteractor firstInteractorSelecting => m_FirstInteractorSelecting;

        public bool isSelected => m_InteractorsSelecting.Count > 0;
        public List<IXRHoverInteractor> interactorsHovering => m_InteractorsHovering;
        public bool isHovered => m_InteractorsHovering.Count > 0;

        public SelectEnterEvent selectEntered { get => m_SelectEntered; set => m_SelectEntered = value; }
        public SelectExitEvent selectExited { get => m_SelectExited; set => m_SelectExited = value; }
        public HoverEnterEvent hoverEntered { get => m_HoverEntered; set => m_HoverEntered = value; }
        public HoverExitEvent hoverExited { get => m_HoverExited; set => m_HoverExited = value; }

        #region Life cycle

        protected virtual void Awake()
        {
            if (m_Colliders.Count == 0) m_Colliders.AddRange(GetComponentsInChildren<Collider>());
        }

        protected virtual void Reset() { }

        protected virtual void OnEnable()
        {
            if (m_InteractionManager == null) m_InteractionManager = XRInteractionManager.FindOrCreate();
            Register();
        }

        protected virtual void OnDisable() => Unregister();

        protected virtual void OnDestroy() => Unregister();

        private void Register()
        {
            if (m_InteractionManager == null) return;
            m_InteractionManager.RegisterInteractable(this);
        }

        private void Unregister()
        {
            if (m_RegisteredManager != null) m_RegisteredManager.UnregisterInteractable(this);
        }

        #endregion

        /// <summary>Where an interactor holds this; the interactable's own transform unless overridden.</summary>
        public virtual Transform GetAttachTransform(IXRInteractor interactor) => transform;

        /// <summary>Called by the manager in each update phase while registered.</summary>
        public virtual void ProcessInteractable(XRInteractionUpdateOrder.UpdatePhase updatePhase) { }

        public virtual bool IsSelectableBy(IXRSelectInteractor interactor) => true;

        public virtual bool IsHoverableBy(IXRHoverInteractor interactor) => true;

        #region Interaction steps

        protected virtual void OnRegistered(InteractableRegisteredEventArgs args) => m_RegisteredManager = args.manager;

        protected virtual void OnUnregistered(InteractableUnregisteredEventArgs args)
        {
            if (m_RegisteredManager == args.manager) m_RegisteredManager = null;
        }

        /// <summary>The interactor joins interactorsSelecting here, before OnSelectEntered.</summary>
        protected virtual void OnSelectEntering(SelectEnterEventArgs args)
        {
            if (m_InteractorsSelecting.Contains(args.interactorObject)) return;
            if (m_InteractorsSelecting.Count == 0) m_FirstInteractorSelecting = args.interactorObject;
            m_InteractorsSelecting.Add(args.interactorObject);
        }

        protected virtual void OnSelectEntered(SelectEnterEventArgs args)
        {
            if (m_InteractorsSelecting.Count == 1) m_FirstSelectEntered?.Invoke(args);
            m_SelectEntered?.Invoke(args);
        }

        /// <summary>The interactor leaves interactorsSelecting here, before OnSelectExited.</summary>
        protected virtual void OnSelectExiting(SelectExitEventArgs args)
        {
            m_InteractorsSelecting.Remove(args.interactorObject);
            if (m_InteractorsSelecting.Count == 0) m_FirstInteractorSelecting = null;
        }

        protected virtual void OnSelectExited(SelectExitEventArgs args)
        {
            if (m_InteractorsSelecting.Count == 0) m_LastSelectExited?.Invoke(args);
            m_SelectExited?.Invoke(args);
        }

        protected virtual void OnHoverEntering(HoverEnterEventArgs args)
        {
            if (!m_InteractorsHovering.Contains(args.interactorObject)) m_InteractorsHovering.Add(args.interactorObject);
        }

        protected virtual void OnHoverEntered(HoverEnterEventArgs args)
        {
            if (m_InteractorsHovering.Count == 1) m_FirstHoverEntered?.Invoke(args);
            m_HoverEntered?.Invoke(args);
        }

        protected virtual void OnHoverExiting(HoverExitEventArgs args) => m_InteractorsHovering.Remove(args.interactorObject);

        protected virtual void OnHoverExited(HoverExitEventArgs args)
        {
            if (m_InteractorsHovering.Count == 0) m_LastHoverExited?.Invoke(args);
            m_HoverExited?.Invoke(args);
        }

        void IXRInteractable.OnRegistered(InteractableRegisteredEventArgs args) => OnRegistered(args);
        void IXRInteractable.OnUnregistered(InteractableUnregisteredEventArgs args) => OnUnregistered(args);
        void IXRSelectInteractable.OnSelectEntering(SelectEnterEventArgs args) => OnSelectEntering(args);
        void IXRSelectInteractable.OnSelectEntered(SelectEnterEventArgs args) => OnSelectEntered(args);
        void IXRSelectInteractable.OnSelectExiting(SelectExitEventArgs args) => OnSelectExiting(args);
        void IXRSelectInteractable.OnSelectExited(SelectExitEventArgs args) => OnSelectExited(args);
        void IXRHoverInteractable.OnHoverEntering(HoverEnterEventArgs args) => OnHoverEntering(args);
        void IXRHoverInteractable.OnHoverEntered(HoverEnterEventArgs args) => OnHoverEntered(args);
        void IXRHoverInteractable.OnHoverExiting(HoverExitEventArgs args) => OnHoverExiting(args);
        void IXRHoverInteractable.OnHoverExited(HoverExitEventArgs args) => OnHoverExited(args);

        #endregion
    }
}
