/*
 * Surface modeling panel for fault view models, fixing the inherited surface type to Fault.
 */
using Talneto.BaselineZ.Geology.Core.Enums;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu
{
    public class ModelPanelFaults : ModelPanelSurfaces<FaultViewModel>
    {
        protected override SurfaceType m_surfaceType => SurfaceType.Fault;
    }
}
