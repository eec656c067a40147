/*
 * Surface modeling panel for horizon view models, fixing the inherited surface type to Horizon.
 */
using Talneto.BaselineZ.Geology.Core.Enums;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu
{
    public class ModelPanelHorizons : ModelPanelSurfaces<HorizonViewModel>
    {
        protected override SurfaceType m_surfaceType => SurfaceType.Horizon;
    }
}
