using System.ComponentModel;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu.GeoTargetModeling
{
    /// <summary>
    /// The menu follows the geo target it edits: its fields show the target's shape when it is of
    /// this menu's kind, and an edited field sends the shape the fields give.
    /// </summary>
    public abstract partial class GeoTargetShapeProvider<T>
    {
        public override void SetGeoTargetShapeViewModel(GeoTargetViewModel geoTargetViewModel)
        {
            GeoTargetViewModel = geoTargetViewModel;
            ShowShape();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ShowShape();
        }

        protected void OnEditEnded()
        {
            if (GeoTargetViewModel == null)
            {
                return;
            }
            var shape = SendShapeChange((T)GetGeoTargetShapeBase());
            if (shape != null)
            {
                m_geoTargetModelingController.ChangeGeoTarget(GeoTargetViewModel.Item.ItemId, shape);
            }
        }

        private void ShowShape()
        {
            if (GeoTargetViewModel.GeoTarget.Shape is T shape)
            {
                SetGeoTargetShapeBase(shape);
            }
        }
    }
}
