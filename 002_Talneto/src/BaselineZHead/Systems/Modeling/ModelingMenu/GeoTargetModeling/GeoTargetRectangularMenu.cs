/*
 * Edits a rectangular geo target through five numeric input fields: half length, half width,
 * thickness, dip angle and azimuth. Values move between the fields and the shape only as SI
 * values. GetGeoTargetShapeBase creates a new shape, SetGeoTargetShapeBase loads one into the
 * fields, and SendShapeChange writes the fields into an existing one. The azimuth field is stored
 * as the shape's Rotation in every path.
 */
using UnityEngine;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Core.Services;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Core.PropertyTemplates;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu.GeoTargetModeling
{
    public class GeoTargetRectangularMenu : GeoTargetShapeProvider<GeoTargetRectangular>
    {
        [SerializeField] private ModelingInputField m_halfLength;
        [SerializeField] private ModelingInputField m_halfWidth;
        [SerializeField] private ModelingInputField m_thickness;
        [SerializeField] private ModelingInputField m_dipAngle;
        [SerializeField] private ModelingInputField m_azimuth;

        public override ShapeTypes ShapeType => ShapeTypes.Rectangular;

        /// <summary>
        /// Both half extents receive 100, thickness 20 and the two angles 0. Every field shares
        /// OnEditEnded, so any finished edit goes through the same path.
        /// </summary>
        protected override void SetUnitSystemTemplates()
        {
            m_halfLength.Initialize(100f, JewelPropertyTemplate.Distance.Name, OnEditEnded);
            m_halfWidth.Initialize(100f, JewelPropertyTemplate.Distance.Name, OnEditEnded);
            m_thickness.Initialize(20f, JewelPropertyTemplate.Distance.Name, OnEditEnded);
            m_dipAngle.Initialize(0f, JewelPropertyTemplate.Angle.Name, OnEditEnded);
            m_azimuth.Initialize(0f, JewelPropertyTemplate.DipAzimuth.Name, OnEditEnded);
        }

        /// <summary>
        /// Creates a new rectangle on each call; later edits to the fields do not reach a rectangle
        /// that was already returned.
        /// </summary>
        public override GeoTargetShapeBase GetGeoTargetShapeBase()
        {
            return new GeoTargetRectangular
            {
                HalfLength = m_halfLength.GetSIValue(),
                HalfWidth = m_halfWidth.GetSIValue(),
                Thickness = m_thickness.GetSIValue(),
                DipAngle = m_dipAngle.GetSIValue(),
                Rotation = m_azimuth.GetSIValue()
            };
        }

        public override void ResetToDefault()
        {
            // The base reset comes first, and then each field is reset in the same order it is
            // declared.
            base.ResetToDefault();
            m_halfLength.ResetToDefault();
            m_halfWidth.ResetToDefault();
            m_thickness.ResetToDefault();
            m_dipAngle.ResetToDefault();
            m_azimuth.ResetToDefault();
        }

        /// <summary>
        /// Loads a rectangle into the fields, taking Rotation into the azimuth field.
        /// </summary>
        protected override void SetGeoTargetShapeBase(GeoTargetRectangular geoTargetShape)
        {
            m_halfLength.SetSIValue(geoTargetShape.HalfLength);
            m_halfWidth.SetSIValue(geoTargetShape.HalfWidth);
            m_thickness.SetSIValue(geoTargetShape.Thickness);
            m_dipAngle.SetSIValue(geoTargetShape.DipAngle);
            m_azimuth.SetSIValue(geoTargetShape.Rotation);
        }

        /// <summary>
        /// Writes the current field values into the passed rectangle and returns that same object.
        /// </summary>
        protected override GeoTargetRectangular SendShapeChange(GeoTargetRectangular shape)
        {
            shape.HalfLength = m_halfLength.GetSIValue();
            shape.HalfWidth = m_halfWidth.GetSIValue();
            shape.Thickness = m_thickness.GetSIValue();
            shape.DipAngle = m_dipAngle.GetSIValue();
            shape.Rotation = m_azimuth.GetSIValue();

            return shape;
        }
    }
}
