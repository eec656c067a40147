/*
 * Step panel that adds nothing and uses StepPanelBase's behaviour as is.
 */
namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    public class NormalStepPanel : StepPanelBase
    {
    }
}
