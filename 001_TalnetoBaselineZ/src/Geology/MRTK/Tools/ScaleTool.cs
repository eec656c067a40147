using Talneto.BaselineZPlatform.Systems.Tools;

namespace Talneto.BaselineZ.Geology.MRTK.Tools
{
    /// <summary>
    /// The tool that scales the model.
    /// </summary>
    public class ScaleTool : ToolBase
    {
    }
}
