/*
 * Binds three numeric input fields (radius, thickness, dip angle) to a circular geo target, moving
 * values both ways between the fields and the shape. Values are read with GetSIValue and written
 * with SetSIValue, so the shape object always holds values in the fields' SI form. A change is
 * pushed onto an existing shape in place, and a fresh shape is built on request.
 */
using UnityEngine;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Core.Services;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Core.PropertyTemplates;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu.GeoTargetModeling
{
    public class GeoTargetCircularMenu : GeoTargetShapeProvider<GeoTargetCircular>
    {
        [SerializeField] private ModelingInputField m_radius;
        [SerializeField] private ModelingInputField m_thickness;
        [SerializeField] private ModelingInputField m_dipAngle;

        public override ShapeTypes ShapeType => ShapeTypes.Circular;

        /// <summary>
        /// Passes each field its number, its property template and OnEditEnded as the edit
        /// callback; thickness uses the Thickness template here, not Distance.
        /// </summary>
        protected override void SetUnitSystemTemplates()
        {
            m_radius.Initialize(100f, JewelPropertyTemplate.Distance.Name, OnEditEnded);
            m_thickness.Initialize(40f, JewelPropertyTemplate.Thickness.Name, OnEditEnded);
            m_dipAngle.Initialize(0f, JewelPropertyTemplate.Angle.Name, OnEditEnded);
        }

        /// <summary>
        /// Builds a new object on every call, so the caller gets a snapshot that later field edits
        /// do not touch.
        /// </summary>
        public override GeoTargetShapeBase GetGeoTargetShapeBase()
        {
            return new GeoTargetCircular
            {
                Radius = m_radius.GetSIValue(),
                Thickness = m_thickness.GetSIValue(),
                DipAngle = m_dipAngle.GetSIValue()
            };
        }

        public override void ResetToDefault()
        {
            // The base reset runs before the fields are reset.
            base.ResetToDefault();
            m_radius.ResetToDefault();
            m_thickness.ResetToDefault();
            m_dipAngle.ResetToDefault();
        }

        /// <summary>
        /// Does the reverse of SendShapeChange: model values go into the fields.
        /// </summary>
        protected override void SetGeoTargetShapeBase(GeoTargetCircular geoTargetShape)
        {
            m_radius.SetSIValue(geoTargetShape.Radius);
            m_thickness.SetSIValue(geoTargetShape.Thickness);
            m_dipAngle.SetSIValue(geoTargetShape.DipAngle);
        }

        /// <summary>
        /// Overwrites the given shape in place and returns that same instance rather than a copy.
        /// </summary>
        protected override GeoTargetCircular SendShapeChange(GeoTargetCircular shape)
        {
            shape.Radius = m_radius.GetSIValue();
            shape.Thickness = m_thickness.GetSIValue();
            shape.DipAngle = m_dipAngle.GetSIValue();

            return shape;
        }
    }
}
