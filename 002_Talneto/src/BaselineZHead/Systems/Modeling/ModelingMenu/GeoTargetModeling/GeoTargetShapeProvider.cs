/*
 * A generic base for shape providers tied to one shape type T. It holds a GeoTargetViewModel and
 * keeps OnPropertyChanged subscribed to that view model's PropertyChanged. Subclasses fill in how
 * the shape is taken from a T and how a changed shape is sent on.
 */
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu.GeoTargetModeling
{
    public abstract partial class GeoTargetShapeProvider<T> : GeoTargetShapeProviderBase where T : GeoTargetShapeBase
    {
        private GeoTargetViewModel m_geoTargetViewModel;

        protected GeoTargetViewModel GeoTargetViewModel
        {
            get => m_geoTargetViewModel;
            // The old view model is unsubscribed before the new one is subscribed, so at most one
            // view model feeds this provider at a time.
            set
            {
                if (m_geoTargetViewModel != null)
                {
                    m_geoTargetViewModel.PropertyChanged -= OnPropertyChanged;
                }
                m_geoTargetViewModel = value;
                if (m_geoTargetViewModel != null)
                {
                    m_geoTargetViewModel.PropertyChanged += OnPropertyChanged;
                }
            }
        }

        protected abstract void SetGeoTargetShapeBase(T geoTargetShape);
        protected abstract T SendShapeChange(T shape);

        public override void ResetToDefault()
        {
            // Clearing the view model also drops its PropertyChanged subscription.
            GeoTargetViewModel = null;
        }
    }
}
