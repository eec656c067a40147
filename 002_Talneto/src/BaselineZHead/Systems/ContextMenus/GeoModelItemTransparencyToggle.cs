/*
 * Toggle that flips the selected item's Transparent flag on click and shows as pressed while the
 * item is transparent. Its state is refreshed from the view model on target set and on every
 * Transparent change notification.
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
    public class GeoModelItemTransparencyToggle : GeoModelItemToggle<IItemViewModel>
    {
        #region Override Methods

        protected override void OnClicked()
        {
            // The button is not set here; it follows the change notification raised once the
            // controller writes the value.
            ViewModelPropertyController.SetValue(ViewModel, nameof(ViewModel.Transparent), !ViewModel.Transparent);
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.Transparent))
            {
                SetToggle(ViewModel.Transparent);
            }
        }

        protected override void OnTargetSet(Selectable selectable)
        {
            base.OnTargetSet(selectable);

            if (!isButtonSuitable)
            {
                return;
            }

            // Syncs the button with the new target without waiting for a change event.
            SetToggle(ViewModel.Transparent);
        }

        #endregion
    }
}
