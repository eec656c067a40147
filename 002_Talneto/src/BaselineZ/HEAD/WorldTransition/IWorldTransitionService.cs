using System;
using System.Collections.Generic;

namespace Talneto.BaselineZ.HEAD.WorldTransition
{
    /// <summary>
    /// Knows the worlds the room can show and which one is shown, plays the transition between
    /// them and keeps the floor grid setting.
    /// </summary>
    public interface IWorldTransitionService
    {
        /// <summary>
        /// Raised at the middle of a transition, when the view is hidden and the worlds switch.
        /// </summary>
        event Action<TransitionParameters> OnMiddleTransition;

        event Action<bool> PassthroughModeToggled;

        event Action<bool> GridToggled;

        IEnumerable<WorldContainer> WorldContainers { get; }

        WorldContainer CurrentWorld { get; }

        bool IsInPassthroughMode { get; }

        bool IsGridActive { get; set; }

        void Register(WorldContainer worldContainer);

        void Unregister(WorldContainer worldContainer);
    }
}
