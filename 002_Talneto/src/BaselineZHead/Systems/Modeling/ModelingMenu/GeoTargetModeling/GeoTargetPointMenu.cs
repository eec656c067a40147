using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Core.Services;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu.GeoTargetModeling
{
    /// <summary>
    /// A point target has no size fields, so every hook but the base reset is empty and a new
    /// shape has default values.
    /// </summary>
    public class GeoTargetPointMenu : GeoTargetShapeProvider<GeoTargetPoint>
    {
        public override ShapeTypes ShapeType => ShapeTypes.Point;

        protected override void SetUnitSystemTemplates()
        { }

        public override GeoTargetShapeBase GetGeoTargetShapeBase()
        {
            return new GeoTargetPoint();
        }

        public override void ResetToDefault()
        {
            base.ResetToDefault();
        }

        protected override void SetGeoTargetShapeBase(GeoTargetPoint geoTargetShape)
        { }

        protected override GeoTargetPoint SendShapeChange(GeoTargetPoint shape)
        {
            // Returns null rather than the given shape, since there is nothing to change.
            return null;
        }
    }
}
