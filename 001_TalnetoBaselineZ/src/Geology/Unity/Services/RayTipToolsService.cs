/*
 * Stores the current ray-tip tool, which starts at None, and raises OnDisplayToolChanged with new
 * args on each assignment.
 */
using System;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Tools shown at the tip of the pointer ray.
    /// </summary>
    public class RayTipToolsService : IRayTipToolsService
    {
        private DisplayTool m_tool;

        public event EventHandler<DisplayToolEventArgs> OnDisplayToolChanged;

        public DisplayTool Tool
        {
            get => m_tool;
            set
            {
                // There is no equality check, so assigning the same tool again still notifies
                // listeners.
                m_tool = value;
                OnDisplayToolChanged?.Invoke(this, new DisplayToolEventArgs(value));
            }
        }
    }
}
