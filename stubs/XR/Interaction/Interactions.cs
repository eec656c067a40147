// Stand-in for the XR Interaction Toolkit 2.x (Unity, UnityEngine.XR.Interaction.Toolkit): the
// interactor and interactable interfaces, the interaction event args and events, the update phases
// and interaction layers.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.XR.Interaction.Toolkit
{
    public static class XRInteractionUpdateOrder
    {
        public const int k_InteractionManager = -105;
        public const int k_Controllers = -100;
        public const int k_Interactors = -99;
        public const int k_Interactables = -98;
        public const int k_LocomotionProviders = -207;

        /// <summary>When in the frame the manager processes interactors and interactables.</summary>
        public enum UpdatePhase { Dynamic, Fixed, Late, OnBeforeRender }
    }

    public enum InteractableSelectMode { Single, Multiple }

    /// <summary>Which of the 32 interaction layers an interactor or interactable is on; an interactor only
    /// interacts with interactables that share a layer with it.</summary>
    [Serializable]
    public struct InteractionLayerMask : IEquatable<InteractionLayerMask>
    {
        [SerializeField] private uint m_Bits;

        public int value { get => (int)m_Bits; set => m_Bits = (uint)value; }

        public static implicit operator int(InteractionLayerMask mask) => (int)mask.m_Bits;
        public static implicit operator InteractionLayerMask(int intVal) => new InteractionLayerMask { m_Bits = (uint)intVal };

        /// <summary>
        /// Only the layer named Default is defined in this stub, so NameToLayer gives -1 for any
        /// other name, LayerToName gives an empty string for every layer above 0, and GetMask
        /// leaves such names out of the mask. The toolkit instead looks these names up in the
        /// project's interaction layer settings, where further layers can be named.
        /// </summary>
        private static readonly string[] s_names = { "Default" };

        public static int NameToLayer(string layerName) => Array.IndexOf(s_names, layerName);

        public static string LayerToName(int layer) => layer >= 0 && layer < s_names.Length ? s_names[layer] : string.Empty;

        public static InteractionLayerMask GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }

        public bool Equals(InteractionLayerMask other) => m_Bits == other.m_Bits;
        public override bool Equals(object obj) => obj is InteractionLayerMask other && Equals(other);
        public override int GetHashCode() => (int)m_Bits;
    }

    public interface IXRInteractor
    {
        Transform transform { get; }
        InteractionLayerMask interactionLayers { get; }
        Transform GetAttachTransform(IXRInteractable interactable);
        void GetValidTargets(List<IXRInteractable> targets);
        void ProcessInteractor(XRInteractionUpdateOrder.UpdatePhase updatePhase);
        void OnRegistered(InteractorRegisteredEventArgs args);
        void OnUnregistered(InteractorUnregisteredEventArgs args);
    }

    public interface IXRSelectInteractor : IXRInteractor
    {
        List<IXRSelectInteractable> interactablesSelected { get; }
        IXRSelectInteractable firstInteractableSelected { get; }
        bool hasSelection { get; }
        bool isSelectActive { get; }
        bool CanSelect(IXRSelectInteractable interactable);
        bool IsSelecting(IXRSelectInteractable interactable);
        void OnSelectEntering(SelectEnterEventArgs args);
        void OnSelectEntered(SelectEnterEventArgs args);
        void OnSelectExiting(SelectExitEventArgs args);
        void OnSelectExited(SelectExitEventArgs args);
    }

    public interface IXRHoverInteractor : IXRInteractor
    {
        List<IXRHoverInteractable> interactablesHovered { get; }
        bool hasHover { get; }
        bool isHoverActive { get; }
        bool CanHover(IXRHoverInteractable interactable);
        bool IsHovering(IXRHoverInteractable interactable);
        void OnHoverEntering(HoverEnterEventArgs args);
        void OnHoverEntered(HoverEnterEventArgs args);
        void OnHoverExiting(HoverExitEventArgs args);
        void OnHoverExited(HoverExitEventArgs args);
    }

    public interface IXRInteractable
    {
        Transform transform { get; }
        InteractionLayerMask interactionLayers { get; }
        List<Collider> colliders { get; }
        Transform GetAttachTransform(IXRInteractor interactor);
        void ProcessInteractable(XRInteractionUpdateOrder.UpdatePhase updatePhase);
        void OnRegistered(InteractableRegisteredEventArgs args);
        void OnUnregistered(InteractableUnregisteredEventArgs args);
    }

    public interface IXRSelectInteractable : IXRInteractable
    {
        List<IXRSelectInteractor> interactorsSelecting { get; }
        IXRSelectInteractor firstInteractorSelecting { get; }
        bool isSelected { get; }
        InteractableSelectMode selectMode { get; }
        bool IsSelectableBy(IXRSelectInteractor interactor);
        void OnSelectEntering(SelectEnterEventArgs args);
        void OnSelectEntered(SelectEnterEventArgs args);
        void OnSelectExiting(SelectExitEventArgs args);
        void OnSelectExited(SelectExitEventArgs args);
    }

    public interface IXRHoverInteractable : IXRInteractable
    {
        List<IXRHoverInteractor> interactorsHovering { get; }
        bool isHovered { get; }
        bool IsHoverableBy(IXRHoverInteractor interactor);
        void OnHoverEntering(HoverEnterEventArgs args);
        void OnHoverEntered(HoverEnterEventArgs args);
        void OnHoverExiting(HoverExitEventArgs args);
        void OnHoverExited(HoverExitEventArgs args);
    }

    #region Event args and events

    public abstract class BaseInteractionEventArgs
    {
        public IXRInteractor interactorObject { get; set; }
        public IXRInteractable interactableObject { get; set; }
    }

    public class SelectEnterEventArgs : BaseInteractionEventArgs
    {
        public new IXRSelectInteractor interactorObject { get => (IXRSelectInteractor)base.interactorObject; set => base.interactorObject = value; }
        public new IXRSelectInteractable interactableObject { get => (IXRSelectInteractable)base.interactableObject; set => base.interactableObject = value; }
        public XRInteractionManager manager { get; set; }
    }

    public class SelectExitEventArgs : BaseInteractionEventArgs
    {
        public new IXRSelectInteractor interactorObject { get => (IXRSelectInteractor)base.interactorObject; set => base.interactorObject = value; }
        public new IXRSelectInteractable interactableObject { get => (IXRSelectInteractable)base.interactableObject; set => base.interactableObject = value; }
        public XRInteractionManager manager { get; set; }

        /// <summary>True when the selection ended because a side was unregistered or disabled, not released.</summary>
        public bool isCanceled { get; set; }
    }

    public class HoverEnterEventArgs : BaseInteractionEventArgs
    {
        public new IXRHoverInteractor interactorObject { get => (IXRHoverInteractor)base.interactorObject; set => base.interactorObject = value; }
        public new IXRHoverInteractable interactableObject { get => (IXRHoverInteractable)base.interactableObject; set => base.interactableObject = value; }
        public XRInteractionManager manager { get; set; }
    }

    public class HoverExitEventArgs : BaseInteractionEventArgs
    {
        public new IXRHoverInteractor interactorObject { get => (IXRHoverInteractor)base.interactorObject; set => base.interactorObject = value; }
        public new IXRHoverInteractable interactableObject { get => (IXRHoverInteractable)base.interactableObject; set => base.interactableObject = value; }
        public XRInteractionManager manager { get; set; }
        public bool isCanceled { get; set; }
    }

    public class InteractorRegisteredEventArgs
    {
        public XRInteractionManager manager { get; set; }
        public IXRInteractor interactorObject { get; set; }
    }

    public class InteractorUnregisteredEventArgs
    {
        public XRInteractionManager manager { get; set; }
        public IXRInteractor interactorObject { get; set; }
    }

    public class InteractableRegisteredEventArgs
    {
        public XRInteractionManager manager { get; set; }
        public IXRInteractable interactableObject { get; set; }
    }

    public class InteractableUnregisteredEventArgs
    {
        public XRInteractionManager manager { get; set; }
        public IXRInteractable interactableObject { get; set; }
    }

    [Serializable] public sealed class SelectEnterEvent : UnityEvent<SelectEnterEventArgs> { }
    [Serializable] public sealed class SelectExitEvent : UnityEvent<SelectExitEventArgs> { }
    [Serializable] public sealed class HoverEnterEvent : UnityEvent<HoverEnterEventArgs> { }
    [Serializable] public sealed class HoverExitEvent : UnityEvent<HoverExitEventArgs> { }

    #endregion
}
