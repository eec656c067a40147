/*
 * Abstract MonoBehaviour that every shape menu builds on. It receives the unit system service and
 * the geo target modeling controller through Zenject injection and keeps them for subclasses. In
 * Awake it runs the subclass's field setup hook. It also declares the contract a shape menu must
 * meet: its shape type, building a shape, accepting a view model, and resetting.
 */
using UnityEngine;
using Talneto.BaselineZ.Geology.Core.Services;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu.GeoTargetModeling
{
    public abstract class GeoTargetShapeProviderBase : MonoBehaviour
    {
        protected IUnitSystemService m_unitSystemService;
        protected IGeoTargetModelingController m_geoTargetModelingController;

        [Inject]
        private void Construct(IUnitSystemService unitSystemService, IGeoTargetModelingController geoTargetModelingController)
        {
            m_unitSystemService = unitSystemService;
            m_geoTargetModelingController = geoTargetModelingController;
        }

        /// <summary>
        /// Subclasses that override Awake must call this base version, or their input fields are
        /// never set up.
        /// </summary>
        protected virtual void Awake()
        {
            SetUnitSystemTemplates();
        }

        public abstract ShapeTypes ShapeType { get; }

        protected abstract void SetUnitSystemTemplates();
        public abstract Talneto.BaselineZ.Geology.Core.Objects.GeoTargetShapeBase GetGeoTargetShapeBase();
        public abstract void SetGeoTargetShapeViewModel(GeoTargetViewModel geoTargetViewModel);
        public abstract void ResetToDefault();
    }
}
