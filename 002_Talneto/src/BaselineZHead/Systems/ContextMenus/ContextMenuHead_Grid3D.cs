/*
 * Grid-specific variant of the model-item menu. It holds the selected grid's view model and mesh
 * type, and passes both to a slice slider. The title shows the name together with the mesh type.
 */
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Unity.GameObjectComponents;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Systems.ContextMenus;
using Talneto.BaselineZ.Geology.Unity.Services;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    public class ContextMenuHead_Grid3D : ContextMenuHead_GeoModelItem
    {
        public Grid3DSliceSlider SliceSlider;
        public Grid3DViewModel GridViewModel { get; private set; }  
        public GridMeshType MeshType { get; private set; }  

        protected override void SetSelectionName()
        {
            m_selectionNameText.text = $"{ViewModel.Name} - {MeshType}";
        }

        protected override void SetTarget(Selectable selectable)
        {
            base.SetTarget(selectable);
            // This cast throws InvalidCastException if the base did not set a Grid3DViewModel.
            GridViewModel = (Grid3DViewModel)ViewModel;
            // The search includes inactive parents. If TryGetGridType fails, MeshType keeps its
            // previous value, which is the default on the first target.
            if (selectable.GetComponentInParent<Grid3DGameComponent>(true)
                .TryGetGridType(selectable.gameObject, out var gridType))
            {
                MeshType = gridType;
            }
            SliceSlider.SetGridViewModel(GridViewModel, MeshType);
        }
    }
}
