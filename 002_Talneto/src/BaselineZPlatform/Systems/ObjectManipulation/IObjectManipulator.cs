/*
 * Declares what a grab component offers: events around grabbing and hovering, the allowed kinds of
 * transform, its transformers and colliders. ManipulationMediator listens to the start and end
 * events and widens the collider list through OverrideColliders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.ObjectManipulation
{
    /// <summary>
    /// A component through which the user grabs and manipulates an object.
    /// </summary>
    public interface IObjectManipulator
    {
        event Action ObjectManipulationStarted;

        event Action ObjectManipulationEnded;

        event Action ObjectHoverStarted;

        event Action ObjectHoverEnded;

        TransformFlags AllowedManipulations { get; set; }

        List<CustomTransformer> Transformers { get; set; }

        List<Collider> Colliders { get; }

        void OverrideColliders(List<Collider> colliders);

        void ToggleInteraction(bool doEnable);

        void UpdateColliders();
    }
}
