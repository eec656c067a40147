/*
 * Builds a filter menu for a 3D grid that lists its discrete properties, lets the user pick
 * classes of one property at a time, and writes the picks back as a grid filter. SetFilters must
 * run first, because it binds the view model and connection that every other method reads. It
 * instantiates one item per discrete property and seeds each item's picks from the filters saved
 * on the view model item. Those picks live in m_propertyButtons, which SetClasses, ActivateClass
 * and ApplyFilters all read or change. Applying or toggling the filter shows a loading icon, and
 * the connection's AllSlicesUpdated event hides it again.
 */
using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Geology.Unity.Viewer.Connections;
using Talneto.BaselineZ.Platform.Core.Objects;
using UnityEngine;
using Talneto.BaselineZ.Platform.Unity.Extensions;
using Talneto.BaselineZ.Platform.Unity.Inspector;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using UnityEngine.UI;

namespace Talneto.BaselineZHead.Systems.ContextMenus {
public class Grid3DFilteringMenu : MonoBehaviour {
  [SerializeField] private GridFilterPropertyItem m_gridFilterPropertyItem;
  [SerializeField] private GridFilterPropertyClassItem m_gridFilterPropertyClassItem;
  [SerializeField] private Transform m_propertyList;
  [SerializeField] private Transform m_classesList;
  [SerializeField] private GameObject m_divider;
  [SerializeField] private ToggleButtonHelper m_enableFilterToggle;
  [SerializeField] private Button m_applyFilterBuytton;
  [SerializeField] private GameObject m_loadingIcon;
  
  private Grid3DViewModel m_gridViewModel;
  private Grid3DViewModelConnection m_grid3DViewModelConnection;
  /// <summary>
  /// Maps each instantiated property item to the classes currently picked for it. Lookups by
  /// property use First, which throws if no item holds that property.
  /// </summary>
  private Dictionary<GridFilterPropertyItem, List<PropertyClass>> m_propertyButtons = new Dictionary<GridFilterPropertyItem, List<PropertyClass>>();

  /// <summary>
  /// The setter moves the PropertyChanged subscription from the old view model to the new one.
  /// Assigning the same instance does nothing, so the handler is never attached twice, and
  /// assigning null only detaches it.
  /// </summary>
  public Grid3DViewModel GridViewModel
  {
    get => m_gridViewModel;
    set
    {
      if (value == m_gridViewModel)
        return;

      if (m_gridViewModel != null)
        m_gridViewModel.PropertyChanged -= OnPropertyChanged;
      
      m_gridViewModel = value;

      if (m_gridViewModel != null)
        m_gridViewModel.PropertyChanged += OnPropertyChanged;
    }
  }

  /// <summary>
  /// Rebinds AllSlicesUpdated the same way, so the loading icon is hidden only by the connection
  /// currently bound.
  /// </summary>
  private Grid3DViewModelConnection Grid3DViewModelConnection
  {
    get => m_grid3DViewModelConnection;
    set
    {
      if (value == m_grid3DViewModelConnection)
        return;

      if (m_grid3DViewModelConnection != null)
        m_grid3DViewModelConnection.AllSlicesUpdated -= OnAllSlicesUpdated;

      m_grid3DViewModelConnection = value;

      if (m_grid3DViewModelConnection != null)
        m_grid3DViewModelConnection.AllSlicesUpdated += OnAllSlicesUpdated;
    }
  }

  private void Awake() {
    m_propertyList.DestroyChildren();
    m_applyFilterBuytton.onClick.AddListener(ApplyFilters);
    m_enableFilterToggle.OnClick += OnFilterToggleClicked;
    // The divider stays hidden until SetClasses shows a class list.
    m_divider.SetActive(false);
  }

  private void OnDestroy() {
    m_applyFilterBuytton.onClick.RemoveListener(ApplyFilters);
    m_enableFilterToggle.OnClick -= OnFilterToggleClicked;
    // Assigning null through the properties runs their setters, which detach both event handlers.
    GridViewModel = null;
    Grid3DViewModelConnection = null;
  }

  public void SetFilters(Grid3DViewModel gridViewModel, Grid3DViewModelConnection grid3DViewModelConnection) {
    GridViewModel = gridViewModel;
    Grid3DViewModelConnection = grid3DViewModelConnection;
    // A new target replaces the items, picks and class list of the previous one.
    m_propertyList.DestroyChildren();
    m_propertyButtons.Clear();
    SetClasses(false, null);
    var properties = GridViewModel.Properties.Where(x => x.Property.IsDiscrete);
    
    foreach (var propertyViewModel in properties)
    {
      var prop = Instantiate(m_gridFilterPropertyItem, m_propertyList);
      prop.SetProperty(this, propertyViewModel.Property);
      m_propertyButtons.Add(prop, new List<PropertyClass>());
            
      // Saved filters are keyed by property name and hold class values. Only classes whose Value
      // is among the saved values are picked. For example, saved values {1, 3} against classes
      // with values 1 and 2 pick only the class with value 1.
      if (GridViewModel.Item.SelectedGridFilters.TryGetValue(propertyViewModel.Property.Name, out var values))
      {
        prop.SetPropertyToggle(true);
        m_propertyButtons[prop] =
          propertyViewModel.Property.Classes.Where(x => values.Contains(x.Value)).ToList();
      }
    }
    
    // The enable toggle is off when the view model has no filter yet.
    m_enableFilterToggle.SetToggle(GridViewModel.GridFilter != null && GridViewModel.GridFilter.IsGridFilterActive);
  }
  
  private void OnAllSlicesUpdated() { m_loadingIcon.SetActive(false); }

  /// <summary>
  /// When showClasses is false, connectedProperty may be null: the loop is skipped and the final
  /// loop turns off every item's settings toggle. When it is true, connectedProperty must belong to
  /// one of the listed items.
  /// </summary>
  public void SetClasses(bool showClasses, IProperty connectedProperty) {
    m_classesList.DestroyChildren();
    m_divider.SetActive(showClasses);

    if (showClasses) {
      for (var i = 0; i < connectedProperty.Classes.Count; i++) {
        var propertyClass = connectedProperty.Classes[i];
        var go = Instantiate(m_gridFilterPropertyClassItem, m_classesList);
        
        // Only the first class gets true as the third argument.
        go.SetClass(propertyClass, () => { ActivateClass(connectedProperty, propertyClass); }, i == 0);

        var propertyButton = m_propertyButtons.First(x => x.Key.ConnectedProperty.Name == connectedProperty.Name);
        var isSelected = propertyButton.Value.Contains(propertyClass);
        // A class that is saved on the view model item is shown as on even if it is not picked. It
        // is also added to the picks, so a later ApplyFilters keeps it.
        var isSaved = GridViewModel.Item.SelectedGridFilters.TryGetValue(connectedProperty.Name, out var values) &&
                      values.Contains(propertyClass.Value);

        go.SetPropertyClassToggle(isSelected || isSaved, isSaved);

        if (isSaved && !propertyButton.Value.Contains(propertyClass))
          m_propertyButtons.First(x => x.Key.ConnectedProperty == connectedProperty).Value.Add(propertyClass);
      }
    }
    // Only the item whose class list is currently shown keeps its settings toggle on.
    foreach (var keyValuePair in m_propertyButtons)
      keyValuePair.Key.SetPropertySettingsToggle(showClasses && keyValuePair.Key.ConnectedProperty == connectedProperty);
  }

  /// <summary>
  /// Flips the class's membership in the property's picks: a present class is removed and a missing
  /// one is added, so a second click undoes the first.
  /// </summary>
  public void ActivateClass(IProperty property, PropertyClass propertyClass) {
    if (m_propertyButtons.First(x => x.Key.ConnectedProperty == property).Value.Contains(propertyClass)) {
      m_propertyButtons.First(x => x.Key.ConnectedProperty == property).Value.Remove(propertyClass);
      return;
    }

    m_propertyButtons.First(x => x.Key.ConnectedProperty == property).Value.Add(propertyClass);
  }

  private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
  {
    // Only GridFilter changes are handled here. Each item's toggle turns on when the new filter
    // has an entry under its property name. The item whose menu is open has its class list
    // rebuilt, keeping the divider's current visibility.
    if (e.PropertyName == nameof(Grid3DViewModel.GridFilter))
    {
      m_enableFilterToggle.SetToggle(GridViewModel.GridFilter.IsGridFilterActive);
      
      foreach (var prop in m_propertyButtons.Keys)
      {
        prop.SetPropertyToggle(GridViewModel.GridFilter.GridFilters.Keys.Contains(prop.ConnectedProperty.Name));
        if (prop.MenuActive)
          SetClasses(m_divider.activeSelf, prop.ConnectedProperty);
      }
    }
  }

  private void OnFilterToggleClicked() {
    // The icon stays up until the connection raises AllSlicesUpdated.
    m_loadingIcon.SetActive(true);

    // The current filter sets are kept and only the active flag flips; the toggle has not switched
    // yet, so its state is negated. A view model with no filter yet starts from empty sets.
    m_gridViewModel.GridFilter = new GridFilter() {
      IsGridFilterActive = !m_enableFilterToggle.IsToggledOn, GridFilters = (m_gridViewModel.GridFilter ?? new GridFilter()).GridFilters
    };
    ViewModelPropertyController.SetValue(m_gridViewModel, nameof(Grid3DViewModel.GridFilterString),
      m_gridViewModel.GridFilterString);
  }
  
  /// <summary>
  /// Only items whose FilterActive is set contribute, each mapping its property name to the Values
  /// of its picked classes. For example, item A active with picks of values 2 and 5 and item B
  /// inactive give {A: [2, 5]}.
  /// </summary>
  public void ApplyFilters() {
    GridFilter newFilter = new GridFilter() {
      IsGridFilterActive = true,
      GridFilters = m_propertyButtons.Where(x => x.Key.FilterActive).ToDictionary(x => x.Key.ConnectedProperty.Name, x => x.Value.Select(t => t.Value).ToList())
    };

    // An unchanged filter returns before the loading icon is shown, since no slice update would
    // follow to hide it. A view model with no filter yet always takes the new one.
    if (newFilter.Equals(m_gridViewModel.GridFilter))
      return;

    m_loadingIcon.SetActive(true);
    
    m_gridViewModel.GridFilter = newFilter;

    // GridFilterString is pushed through ViewModelPropertyController after GridFilter has been
    // replaced.
    ViewModelPropertyController.SetValue(m_gridViewModel, nameof(Grid3DViewModel.GridFilterString), m_gridViewModel.GridFilterString);
  }
}
}
