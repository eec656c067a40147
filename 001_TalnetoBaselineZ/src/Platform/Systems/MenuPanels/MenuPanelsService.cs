/*
 * Tracks each menu panel's state in a dictionary and changes it in two steps. A request at once
 * stores and raises the matching Started state. A DOTween sequence then waits the panel animation
 * duration from AnimationSettings, and its callback stores and raises the final open or closed
 * state. A panel that was never requested reads as closed.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Talneto.BaselineZ.Geology.Unity.Application;

namespace Talneto.BaselineZ.Platform.Systems.MenuPanels
{
    /// <summary>
    /// Opens and closes the menu panels. A request to open or close tells the start of the change,
    /// then, once the panel's animation has run, its new state.
    /// </summary>
    public class MenuPanelsService : IMenuPanelsService
    {
        private readonly Dictionary<MenuPanelType, MenuPanelState> m_states = new Dictionary<MenuPanelType, MenuPanelState>();
        private readonly AnimationSettings m_animationSettings;

        public MenuPanelsService(AnimationSettings animationSettings)
        {
            m_animationSettings = animationSettings;
        }

        public event EventHandler<PanelEventArgs> PanelStateChanged;

        public MenuPanelState GetPanelState(MenuPanelType type)
        {
            // A panel with no entry yet counts as closed, so no setup is needed before the first
            // query.
            return m_states.TryGetValue(type, out var state) ? state : MenuPanelState.closed;
        }

        public void RequestPanelStateChange(MenuPanelType type, MenuPanelState state)
        {
            // Only open and OpenStarted mean opening. Every other value, such as closed, Hidden or
            // CloseStarted, is treated as a close request.
            bool open = state == MenuPanelState.open || state == MenuPanelState.OpenStarted;
            SetState(type, open ? MenuPanelState.OpenStarted : MenuPanelState.CloseStarted);
            // Each request schedules its own callback and nothing cancels an earlier one. Because
            // the duration is the same for all requests, the callbacks fire in request order, and
            // the last request sets the final state.
            DOTween.Sequence().AppendInterval(m_animationSettings.PanelAnimDuration)
                .AppendCallback(() => SetState(type, open ? MenuPanelState.open : MenuPanelState.closed));
        }

        private void SetState(MenuPanelType type, MenuPanelState state)
        {
            m_states[type] = state;
            // The dictionary is written before the event fires, so a handler calling GetPanelState
            // already sees the new state.
            PanelStateChanged?.Invoke(this, new PanelEventArgs(type, state));
        }
    }
}
