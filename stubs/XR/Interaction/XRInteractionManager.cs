// Stand-in for the XR Interaction Toolkit 2.x interaction manager (Unity): keeps the registered
// interactors and interactables, does the selection and hover bookkeeping between them, and processes
// them each frame in the toolkit's update phases.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.XR.Interaction.Toolkit
{
    /// <summary>
    /// Each frame, in Update (the Dynamic phase): ends selections whose interactor no longer selects
    /// (isSelectActive false) or may no longer select that interactable, ends hovers likewise, selects
    /// and hovers the valid targets the interactors report, then processes interactors and interactables.
    /// LateUpdate runs the Late phase and then the OnBeforeRender phase (the stand-in's player has no
    /// before-render step; that moment follows LateUpdate), FixedUpdate the Fixed phase.
    /// SelectEnter/SelectExit/HoverEnter/HoverExit may also be called directly, as the host does.
    /// </summary>
    [DefaultExecutionOrder(XRInteractionUpdateOrder.k_InteractionManager)]
    public class XRInteractionManager : MonoBehaviour
    {
        private readonly List<IXRInteractor> m_Interactors = new List<IXRInteractor>();
        private readonly List<IXRInteractable> m_Interactables = new List<IXRInteractable>();
        private readonly Dictionary<Collider, IXRInteractable> m_ColliderToInteractable = new Dictionary<Collider, IXRInteractable>();
        private readonly List<IXRInteractable> m_ValidTargets = new List<IXRInteractable>();

        public event Action<InteractorRegisteredEventArgs> interactorRegistered;
        public event Action<InteractorUnregisteredEventArgs> interactorUnregistered;
        public event Action<InteractableRegisteredEventArgs> interactableRegistered;
        public event Action<InteractableUnregisteredEventArgs> interactableUnregistered;

        #region Frame

        /// <summary>
        /// Unlike the XR Interaction Toolkit, which runs a PreprocessInteractor pass over the
        /// interactors before any targets are gathered, this stub asks each interactor for its
        /// valid targets straight away and only calls ProcessInteractor afterwards, in Process.
        /// </summary>
        protected virtual void Update()
        {
            foreach (var interactor in m_Interactors.ToList())
            {
                if (!IsRegistered(interactor)) continue;
                m_ValidTargets.Clear();
                interactor.GetValidTargets(m_ValidTargets);
                if (interactor is IXRSelectInteractor selector) UpdateSelection(selector, m_ValidTargets);
                if (interactor is IXRHoverInteractor hoverer) UpdateHover(hoverer, m_ValidTargets);
            }
            Process(XRInteractionUpdateOrder.UpdatePhase.Dynamic);
        }

        protected virtual void LateUpdate()
        {
            Process(XRInteractionUpdateOrder.UpdatePhase.Late);
            Process(XRInteractionUpdateOrder.UpdatePhase.OnBeforeRender);
        }

        protected virtual void FixedUpdate() => Process(XRInteractionUpdateOrder.UpdatePhase.Fixed);

        private void Process(XRInteractionUpdateOrder.UpdatePhase phase)
        {
            foreach (var interactor in m_Interactors.ToList())
            {
                if (IsRegistered(interactor)) interactor.ProcessInteractor(phase);
            }
            foreach (var interactable in m_Interactables.ToList())
            {
                if (IsRegistered(interactable)) interactable.ProcessInteractable(phase);
            }
        }

        private void UpdateSelection(IXRSelectInteractor interactor, List<IXRInteractable> validTargets)
        {
            foreach (var selected in interactor.interactablesSelected.ToList())
            {
                if (!interactor.isSelectActive || !CanSelect(interactor, selected)) SelectExit(interactor, selected);
            }
            if (!interactor.isSelectActive || interactor.hasSelection) return;
            foreach (var target in validTargets)
            {
                if (target is IXRSelectInteractable selectable && CanSelect(interactor, selectable))
                {
                    SelectEnter(interactor, selectable);
                    return;
                }
            }
        }

        private void UpdateHover(IXRHoverInteractor interactor, List<IXRInteractable> validTargets)
        {
            foreach (var hovered in interactor.interactablesHovered.ToList())
            {
                // The validTargets argument plays no part in ending hovers here: a hover ends only
                // when the interactor stops hover-activating or CanHover fails. The toolkit also
                // ends a hover once the interactable is no longer among the interactor's valid
                // targets, so in this stub a hover continues after its target drops out of the
                // list.
                if (!interactor.isHoverActive || !CanHover(interactor, hovered)) HoverExit(interactor, hovered);
            }
            if (!interactor.isHoverActive) return;
            foreach (var target in validTargets)
            {
                if (target is IXRHoverInteractable hoverable && !interactor.IsHovering(hoverable) && CanHover(interactor, hoverable))
                    HoverEnter(interactor, hoverable);
            }
        }

        /// <summary>Both registered, sharing an interaction layer, and both sides allowing it.</summary>
        public bool CanSelect(IXRSelectInteractor interactor, IXRSelectInteractable interactable)
            => IsRegistered(interactor) && IsRegistered(interactable) && SharesLayer(interactor, interactable)
               && interactor.CanSelect(interactable) && interactable.IsSelectableBy(interactor);

        public bool CanHover(IXRHoverInteractor interactor, IXRHoverInteractable interactable)
            => IsRegistered(interactor) && IsRegistered(interactable) && SharesLayer(interactor, interactable)
               && interactor.CanHover(interactable) && interactable.IsHoverableBy(interactor);

        private static bool SharesLayer(IXRInteractor interactor, IXRInteractable interactable)
            => (interactor.interactionLayers & interactable.interactionLayers) != 0;

        #endregion

        #region Registration

        public void RegisterInteractor(IXRInteractor interactor)
        {
            if (interactor == null || m_Interactors.Contains(interactor)) return;
            m_Interactors.Add(interactor);
            var args = new InteractorRegisteredEventArgs { manager = this, interactorObject = interactor };
            interactor.OnRegistered(args);
            interactorRegistered?.Invoke(args);
        }

        /// <summary>Ends the interactor's selections and hovers (as canceled) and forgets it.</summary>
        public void UnregisterInteractor(IXRInteractor interactor)
        {
            if (!IsRegistered(interactor)) return;
            if (interactor is IXRSelectInteractor selector)
            {
                foreach (var selected in selector.interactablesSelected.ToList()) SelectCancel(selector, selected);
            }
            if (interactor is IXRHoverInteractor hoverer)
            {
                foreach (var hovered in hoverer.interactablesHovered.ToList()) HoverCancel(hoverer, hovered);
            }
            m_Interactors.Remove(interactor);
            var args = new InteractorUnregisteredEventArgs { manager = this, interactorObject = interactor };
            interactor.OnUnregistered(args);
            interactorUnregistered?.Invoke(args);
        }

        /// <summary>Registers the interactable and maps its colliders to it, for GetInteractableForCollider.</summary>
        public void RegisterInteractable(IXRInteractable interactable)
        {
            if (interactable == null || m_Interactables.Contains(interactable)) return;
            m_Interactables.Add(interactable);
            foreach (var collider in interactable.colliders)
            {
                if (collider != null && !m_ColliderToInteractable.ContainsKey(collider)) m_ColliderToInteractable.Add(collider, interactable);
            }
            var args = new InteractableRegisteredEventArgs { manager = this, interactableObject = interactable };
            interactable.OnRegistered(args);
            interactableRegistered?.Invoke(args);
        }

        /// <summary>Ends the interactable's selections and hovers (as canceled), unmaps its colliders and forgets it.</summary>
        public void UnregisterInteractable(IXRInteractable interactable)
        {
            if (!IsRegistered(interactable)) return;
            if (interactable is IXRSelectInteractable selectable)
            {
                foreach (var interactor in selectable.interactorsSelecting.ToList()) SelectCancel(interactor, selectable);
            }
            if (interactable is IXRHoverInteractable hoverable)
            {
                foreach (var interactor in hoverable.interactorsHovering.ToList()) HoverCancel(interactor, hoverable);
            }
            m_Interactables.Remove(interactable);
            foreach (var pair in m_ColliderToInteractable.Where(p => p.Value == interactable).ToList()) m_ColliderToInteractable.Remove(pair.Key);
            var args = new InteractableUnregisteredEventArgs { manager = this, interactableObject = interactable };
            interactable.OnUnregistered(args);
            interactableUnregistered?.Invoke(args);
        }

        public bool IsRegistered(IXRInteractor interactor) => interactor != null && m_Interactors.Contains(interactor);

        public bool IsRegistered(IXRInteractable interactable) => interactable != null && m_Interactables.Contains(interactable);

        public void GetRegisteredInteractables(List<IXRInteractable> results)
        {
            results.Clear();
            results.AddRange(m_Interactables);
        }

        /// <summary>The registered interactable that owns the collider, or null.</summary>
        public IXRInteractable GetInteractableForCollider(Collider interactableCollider)
            => interactableCollider != null && m_ColliderToInteractable.TryGetValue(interactableCollider, out var interactable) ? interactable : null;

        #endregion

        #region Selection and hover

        /// <summary>
        /// Starts a selection: entering on the interactor, then the interactable, then entered on both.
        /// A Single-mode interactable already selected by another interactor is first released by it.
        /// </summary>
        public virtual void SelectEnter(IXRSelectInteractor interactor, IXRSelectInteractable interactable)
        {
            if (interactor == null || interactable == null || interactor.IsSelecting(interactable)) return;
            if (interactable.selectMode == InteractableSelectMode.Single)
            {
                foreach (var other in interactable.interactorsSelecting.ToList())
                {
                    if (other != interactor) SelectExit(other, interactable);
                }
            }
            var args = new SelectEnterEventArgs { manager = this, interactorObject = interactor, interactableObject = interactable };
            interactor.OnSelectEntering(args);
            interactable.OnSelectEntering(args);
            interactor.OnSelectEntered(args);
            interactable.OnSelectEntered(args);
        }

        /// <summary>Ends a selection: exiting on the interactor, then the interactable, then exited on both.</summary>
        public virtual void SelectExit(IXRSelectInteractor interactor, IXRSelectInteractable interactable) => EndSelect(interactor, interactable, false);

        /// <summary>Ends a selection because a side went away rather than let go.</summary>
        public virtual void SelectCancel(IXRSelectInteractor interactor, IXRSelectInteractable interactable) => EndSelect(interactor, interactable, true);

        private void EndSelect(IXRSelectInteractor interactor, IXRSelectInteractable interactable, bool canceled)
        {
            if (interactor == null || interactable == null || !interactor.IsSelecting(interactable)) return;
            var args = new SelectExitEventArgs { manager = this, interactorObject = interactor, interactableObject = interactable, isCanceled = canceled };
            interactor.OnSelectExiting(args);
            interactable.OnSelectExiting(args);
            interactor.OnSelectExited(args);
            interactable.OnSelectExited(args);
        }

        public virtual void HoverEnter(IXRHoverInteractor interactor, IXRHoverInteractable interactable)
        {
            if (interactor == null || interactable == null || interactor.IsHovering(interactable)) return;
            var args = new HoverEnterEventArgs { manager = this, interactorObject = interactor, interactableObject = interactable };
            interactor.OnHoverEntering(args);
            interactable.OnHoverEntering(args);
            interactor.OnHoverEntered(args);
            interactable.OnHoverEntered(args);
        }

        public virtual void HoverExit(IXRHoverInteractor interactor, IXRHoverInteractable interactable) => EndHover(interactor, interactable, false);

        public virtual void HoverCancel(IXRHoverInteractor interactor, IXRHoverInteractable interactable) => EndHover(interactor, interactable, true);

        private void EndHover(IXRHoverInteractor interactor, IXRHoverInteractable interactable, bool canceled)
        {
            if (interactor == null || interactable == null || !interactor.IsHovering(interactable)) return;
            var args = new HoverExitEventArgs { manager = this, interactorObject = interactor, interactableObject = interactable, isCanceled = canceled };
            interactor.OnHoverExiting(args);
            interactable.OnHoverExiting(args);
            interactor.OnHoverExited(args);
            interactable.OnHoverExited(args);
        }

        #endregion

        /// <summary>The manager in the loaded scenes, or a new one on its own object when there is none.</summary>
        internal static XRInteractionManager FindOrCreate()
        {
            var manager = FindObjectOfType<XRInteractionManager>();
            if (manager == null) manager = new GameObject("XR Interaction Manager").AddComponent<XRInteractionManager>();
            return manager;
        }
    }
}
