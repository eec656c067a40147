/*
 * Toggle that shows or hides the selected item by inverting ActiveSelf. Both OnTargetSet and the
 * change handler pass the negated value to SetToggle, so the button appears pressed while the item
 * is hidden.
 */
using System.ComponentModel;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Inspector;
using Talneto.BaselineZ.Platform.Unity.Selection;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// Manages everything related to the toggling of menu buttons.
    /// </summary>
    public class GeoModelItemVisibilityToggle : GeoModelItemToggle<IItemViewModel>
    {
        #region Override Methods

        protected override void OnClicked()
        {
            // Writes through the controller; the button then updates from the ActiveSelf change
            // notification.
            ViewModelPropertyController.SetValue(ViewModel, nameof(IGameObjectViewModel.ActiveSelf), !ViewModel.ActiveSelf);
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.ActiveSelf))
            {
                // Inverted: toggled on means the item is inactive.
                SetToggle(!ViewModel.ActiveSelf);
            }
        }

        protected override void OnTargetSet(Selectable selectable)
        {
            base.OnTargetSet(selectable);

            if (!isButtonSuitable)
            {
                return;
            }

            SetToggle(!ViewModel.ActiveSelf);
        }

        #endregion
    }
}
