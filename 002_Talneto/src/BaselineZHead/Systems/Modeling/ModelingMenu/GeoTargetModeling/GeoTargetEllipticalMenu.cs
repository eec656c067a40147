/*
 * Edits an elliptical geo target through five numeric input fields: semi-major and semi-minor
 * axes, thickness, dip angle and azimuth. Get builds a new shape from the fields, Set fills the
 * fields from a shape, and SendShapeChange writes the fields into an existing shape. Every
 * transfer goes through the fields' SI values. The azimuth field maps to the shape's Rotation
 * property in all three paths, so that pairing must change everywhere at once.
 */
using UnityEngine;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Core.Services;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Core.PropertyTemplates;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu.GeoTargetModeling
{
    public class GeoTargetEllipticalMenu : GeoTargetShapeProvider<GeoTargetElliptical>
    {
        [SerializeField] private ModelingInputField m_semiMajor;
        [SerializeField] private ModelingInputField m_semiMinor;
        [SerializeField] private ModelingInputField m_thickness;
        [SerializeField] private ModelingInputField m_dipAngle;
        [SerializeField] private ModelingInputField m_azimuth;

        public override ShapeTypes ShapeType => ShapeTypes.Elliptical;

        /// <summary>
        /// Thickness here uses the Distance template, and azimuth uses DipAzimuth; every field
        /// reports edits through OnEditEnded.
        /// </summary>
        protected override void SetUnitSystemTemplates()
        {
            m_semiMajor.Initialize(125f, JewelPropertyTemplate.Distance.Name, OnEditEnded);
            m_semiMinor.Initialize(75f, JewelPropertyTemplate.Distance.Name, OnEditEnded);
            m_thickness.Initialize(20f, JewelPropertyTemplate.Distance.Name, OnEditEnded);
            m_dipAngle.Initialize(0f, JewelPropertyTemplate.Angle.Name, OnEditEnded);
            m_azimuth.Initialize(0f, JewelPropertyTemplate.DipAzimuth.Name, OnEditEnded);
        }

        /// <summary>
        /// Returns a fresh instance on each call; the azimuth field fills Rotation.
        /// </summary>
        public override GeoTargetShapeBase GetGeoTargetShapeBase()
        {
            return new GeoTargetElliptical
            {
                SemiMajor = m_semiMajor.GetSIValue(),
                SemiMinor = m_semiMinor.GetSIValue(),
                Thickness = m_thickness.GetSIValue(),
                DipAngle = m_dipAngle.GetSIValue(),
                Rotation = m_azimuth.GetSIValue()
            };
        }

        public override void ResetToDefault()
        {
            // The base reset runs first, and then each of the five fields is reset in turn.
            base.ResetToDefault();
            m_semiMajor.ResetToDefault();
            m_semiMinor.ResetToDefault();
            m_thickness.ResetToDefault();
            m_dipAngle.ResetToDefault();
            m_azimuth.ResetToDefault();
        }

        /// <summary>
        /// Each shape value is written into its field in SI form, which is the inverse of
        /// GetGeoTargetShapeBase.
        /// </summary>
        protected override void SetGeoTargetShapeBase(GeoTargetElliptical geoTargetShape)
        {
            m_semiMajor.SetSIValue(geoTargetShape.SemiMajor);
            m_semiMinor.SetSIValue(geoTargetShape.SemiMinor);
            m_thickness.SetSIValue(geoTargetShape.Thickness);
            m_dipAngle.SetSIValue(geoTargetShape.DipAngle);
            m_azimuth.SetSIValue(geoTargetShape.Rotation);
        }

        /// <summary>
        /// Mutates the caller's shape and returns it, so any reference the caller holds sees the
        /// new values.
        /// </summary>
        protected override GeoTargetElliptical SendShapeChange(GeoTargetElliptical shape)
        {
            shape.SemiMajor = m_semiMajor.GetSIValue();
            shape.SemiMinor = m_semiMinor.GetSIValue();
            shape.Thickness = m_thickness.GetSIValue();
            shape.DipAngle = m_dipAngle.GetSIValue();
            shape.Rotation = m_azimuth.GetSIValue();

            return shape;
        }
    }
}
