using System;
using Talneto.BaselineZPlatform.Systems.Tools;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Keeps which tools are switched on; the states are cleared when the project closes.
    /// </summary>
    public interface IToolService : IProjectCloseHandler
    {
        event EventHandler<ToolEventArgs> ToolChanged;

        void ToggleTool(ToolBase tool, bool state);

        void ToggleTool<T>(bool state) where T : ToolBase;

        bool GetToolState(Type toolType);
    }
}
