/*
 * Ties a slider to one slice index of a grid view model. SetGridViewModel sizes the slider to that
 * axis's cell count and shows the current index without raising a change. Each later move of the
 * slider writes the rounded value back.
 */
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Unity.Inspector;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Systems.ContextMenus
{
    /// <summary>
    /// Moves the picked I, J or K slice of a grid through the grid's cells; it shows only for a
    /// slice.
    /// </summary>
    public class Grid3DSliceSlider : MonoBehaviour
    {
        [SerializeField] private Slider m_slider;

        private Grid3DViewModel m_gridViewModel;
        private string m_sliceProperty;

        private void Awake()
        {
            m_slider.onValueChanged.AddListener(OnSliderChanged);
        }

        public void SetGridViewModel(Grid3DViewModel gridViewModel, GridMeshType meshType)
        {
            m_gridViewModel = gridViewModel;
            var grid = gridViewModel.Item;
            // A mesh type other than I, J or K gives zero, which hides the slider before the
            // property name or range is changed.
            var count = meshType == GridMeshType.I ? grid.NI : meshType == GridMeshType.J ? grid.NJ : meshType == GridMeshType.K ? grid.NK : 0;
            gameObject.SetActive(count > 0);
            if (count == 0)
            {
                return;
            }

            m_sliceProperty = "Slice" + meshType;
            m_slider.minValue = 0;
            // Slice indices start at zero, so an NK of 10 gives a range of 0 to 9.
            m_slider.maxValue = count - 1;
            m_slider.SetValueWithoutNotify((int)typeof(Grid3DViewModel).GetProperty(m_sliceProperty).GetValue(gridViewModel));
        }

        private void OnSliderChanged(float value)
        {
            ViewModelPropertyController.SetValue(m_gridViewModel, m_sliceProperty, Mathf.RoundToInt(value));
        }
    }
}
