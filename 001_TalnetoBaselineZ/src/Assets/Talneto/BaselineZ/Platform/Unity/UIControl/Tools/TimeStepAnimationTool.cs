using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZPlatform.Systems.Tools;

namespace Assets.Talneto.BaselineZ.Platform.Unity.UIControl.Tools
{
    /// <summary>
    /// The tool that animates properties through their time steps; it takes part in the project
    /// callbacks.
    /// </summary>
    public class TimeStepAnimationTool : ToolBase, IProjectHandler
    {
    }
}
