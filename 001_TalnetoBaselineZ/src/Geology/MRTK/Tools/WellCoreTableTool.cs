using Talneto.BaselineZPlatform.Systems.Tools;

namespace Talneto.BaselineZ.Geology.MRTK.Tools
{
    /// <summary>
    /// The tool that shows the cores of a well in a table.
    /// </summary>
    public class WellCoreTableTool : ToolBase
    {
    }
}
