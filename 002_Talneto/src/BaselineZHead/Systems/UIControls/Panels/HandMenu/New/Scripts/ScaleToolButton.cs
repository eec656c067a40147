/*
 * Hand menu tool button for ScaleTool, with all behaviour inherited.
 */
using Talneto.BaselineZ.Geology.MRTK.Tools;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    public class ScaleToolButton : HandMenuToolButton<ScaleTool>
    {
    }
}
