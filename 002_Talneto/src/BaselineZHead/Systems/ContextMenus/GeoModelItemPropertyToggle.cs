/*
 * Drives a context menu toggle that turns a selected item's shown property on and off and keeps a
 * property selection panel in step with it. A button click either clears the selection to "None"
 * or picks one: Depth, the previous property, or an opened panel for the user to choose from. A
 * click on a panel entry sets that property directly. Both paths write SelectedPropertyName
 * through ViewModelPropertyController, and the change notification then updates the toggle state
 * and the panel's highlighted entry.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Talneto.BaselineZ.Platform.Systems.TimeAnimations;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Inspector;
using Talneto.BaselineZ.Platform.Unity.Selection;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// Manages everything related to the toggling of menu buttons.
    /// </summary>
    public class GeoModelItemPropertyToggle : GeoModelItemToggle<IPropertyItemViewModel>
    {
        #region Serialized Fields

        [SerializeField] private ItemSelectionPanel m_propertySelectionPanel;

        [SerializeField] private ExpandPanelButton m_expandPanelButton;

        #endregion

        #region Private Fields

        /// <summary>
        /// Turns the view model's properties into the names listed in the selection panel.
        /// </summary>
        private StringToPropertyTimeStepsResolver m_propertyStringHandler = new StringToPropertyTimeStepsResolver();

        #endregion

        #region Properties

        /// <summary>
        /// Treats the literal "None" and a null or empty name alike as no selection; the toggle
        /// shows as on only when this is false.
        /// </summary>
        public bool NoPropertySelected => ViewModel.SelectedPropertyName == "None" || string.IsNullOrEmpty(ViewModel.SelectedPropertyName);

        #endregion

        #region Override Methods

        protected override void OnClicked()
        {
            // Stays "None" when a property is already selected, so clicking an active toggle
            // clears the selection.
            var property = "None";
            if (NoPropertySelected)
            {
                // With no previous property and a Depth property present, Depth is chosen ahead of
                // the other branches.
                if (string.IsNullOrEmpty(ViewModel.PreviousProperty) && ViewModel.Properties.Any(property => property.Name == "Depth"))
                {
                    property = "Depth";
                }
                else if (string.IsNullOrEmpty(ViewModel.PreviousProperty) && ViewModel.Properties.Any(property => property.Name != "Depth"))
                {
                    // Opening the panel leaves property as "None", so the user picks from the list
                    // instead of a value being chosen here.
                    m_expandPanelButton.ToggleExpand();
                }
                else if (string.IsNullOrEmpty(ViewModel.PreviousProperty) && ViewModel.Properties.Count == 2)
                {
                    property = ViewModel.Properties[1].Name;
                }
                else if (!string.IsNullOrEmpty(ViewModel.PreviousProperty))
                {
                    // A remembered previous property is restored whenever one exists.
                    property = ViewModel.PreviousProperty;
                }
            }
            // Written even when it is "None", which is how a click switches the property off.
            ViewModelPropertyController.SetValue(ViewModel, nameof(ViewModel.SelectedPropertyName), property);
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.SelectedPropertyName))
            {
                // Runs on every SelectedPropertyName change from any source, including panel
                // clicks and other views, not only this button.
                SetToggle(!NoPropertySelected);

                m_propertySelectionPanel.SingleSelectedItem = GetPropertyName(ViewModel.SelectedPropertyName);
            }
        }

        protected override void OnTargetSet(Selectable selectable)
        {
            base.OnTargetSet(selectable);

            if (!isButtonSuitable)
            {
                return;
            }

            // With fewer than two properties there is nothing to choose between, so the button's
            // parent is hidden.
            if (ViewModel.Properties.Count < 2)
            {
                m_parent.SetActive(false);
                return;
            }

            var properties = m_propertyStringHandler.GetPropertyNames(ViewModel, true);

            m_propertySelectionPanel.SetItems(properties);
            m_propertySelectionPanel.SingleSelectedItem = GetPropertyName(ViewModel.SelectedPropertyName);
            // Removing before adding keeps exactly one subscription when the target is set more
            // than once.
            m_propertySelectionPanel.OnItemClicked -= PropertyClicked;
            m_propertySelectionPanel.OnItemClicked += PropertyClicked;

            SetToggle(!NoPropertySelected);
        }

        private void PropertyClicked(string property)
        {
            ViewModelPropertyController.SetValue(ViewModel, nameof(ViewModel.SelectedPropertyName), property);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (ViewModel != null)
            {
                // Pairs with the subscription made in OnTargetSet; the base already removed the
                // view model's PropertyChanged handler.
                m_propertySelectionPanel.OnItemClicked -= PropertyClicked;
            }
        }

        /// <summary>
        /// A name with a bracket other than "[U]" becomes the base name plus the count of
        /// properties sharing that base, e.g. "Poro[2]" with three "Poro[" entries gives "Poro[3]".
        /// A null or empty name, no property, is returned as it is.
        /// </summary>
        private string GetPropertyName(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName) && propertyName.Replace("[U]", string.Empty).Contains('['))
            {
                var newPropertyName = propertyName.Split("[")[0];
                var duplicates = ViewModel.Properties.Where(x => x.Name.Contains(newPropertyName + "[")).Count();
                propertyName = $"{newPropertyName}[{duplicates}]";
            }
            return propertyName;
        }

        #endregion
    }
}
