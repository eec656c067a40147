/*
 * Keeps an on/off flag per tool type and raises ToolChanged on every toggle; OnProjectClose
 * forgets all flags.
 */
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Systems.Tools;
using System;
using System.Collections.Generic;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    public class ToolEventArgs : EventArgs
    {
        public ToolEventArgs(Type toolToActivate, bool state)
        {
            ToolToActivate = toolToActivate;
            State = state;
        }

        public Type ToolToActivate { get; private set; }
        public bool State { get; private set; }
    }


    public class ToolService : IToolService
    {
        private Dictionary<Type, bool> m_toolStates = new Dictionary<Type, bool>();

        public event EventHandler<ToolEventArgs> ToolChanged;

        public int ProjectCloseCallbackIndex => 100000;

        public void ToggleTool(ToolBase tool, bool state)
        {
            // Keys by the instance's runtime type, so a derived tool is stored under its own type,
            // not ToolBase.
            ToggleTool(tool.GetType(), state);
        }

        public void ToggleTool<T>(bool state) where T : ToolBase
        {
            ToggleTool(typeof(T), state);
        }

        public bool GetToolState(Type toolType)
        {
            // A type that was never toggled reads as off.
            return m_toolStates.TryGetValue(toolType, out bool result) && result;
        }

        private void ToggleTool(Type type, bool state)
        {
            // Adds or overwrites the flag; the event fires even when the state is unchanged, e.g.
            // when an active tool is set to true again.
            if (!m_toolStates.ContainsKey(type))
            {
                m_toolStates.Add(type, state);
            }
            else
            {
                m_toolStates[type] = state;
            }

            ToolChanged?.Invoke(this, new ToolEventArgs(type, state));
        }

        public void OnProjectClose()
        {
            m_toolStates.Clear();
        }
    }
}
