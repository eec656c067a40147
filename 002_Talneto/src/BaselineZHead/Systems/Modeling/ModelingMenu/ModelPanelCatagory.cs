/*
 * Abstract base for modeling panels that each handle one view-model type T through a dropdown with
 * an edit tab and a create tab. The dropdown lists modelled items whose view model is exactly of
 * type T. It is kept in step with the project service's add and remove events and with scene
 * selection, which picks the matching entry and opens the edit tab or otherwise falls back to
 * create. A separate toggle starts creation: pointer clicks are converted to domain coordinates
 * and handed to the subclass, and when it reports completion, creation ends and the admin view
 * model for T is made visible.
 */
using Talneto.BaselineZ.Geology.Core.Enums;
using Talneto.BaselineZ.Geology.Core.Events;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.GameObjectComponents;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using Talneto.BaselineZPlatform.Systems.Pointers.PointerVisual;
using Talneto.BaselineZPlatform.UIAssets.Scripts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using Zenject;
using Item = Talneto.BaselineZ.Platform.Core.Objects.Item;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu
{
    public abstract class ModelPanelCatagory<T> : DropdownBase where T : BaselineZ.Platform.Unity.Controllers.IItemViewModel
    {
        [SerializeField]
        private ToggleButtonHelper m_editItemTabToggle;

        [SerializeField]
        private ToggleButtonHelper m_createItemTabToggle;

        [SerializeField]
        private GameObject m_editSpecificSettings;

        [SerializeField]
        private GameObject m_createSpecificSettings;

        [SerializeField]
        private ToggleButtonHelper m_toggleButtonHelper;

        [SerializeField]
        private PointerGraphicTemplate m_pointerGraphicTemplate;

        /// <summary>
        /// The view model shown in the edit tab; reset to default while the create tab is open.
        /// </summary>
        protected T m_selectedViewModel;

        protected IPointerService m_pointerService;

        protected ISelectHoverService m_selectHoverService;

        protected IConceptModelingService m_conceptModelingService;

        private ICommandBusWithSync m_commandBusWithSync;

        protected IProjectService m_projectService;

        protected IScalingService m_scalingService;

        /// <summary>
        /// True between StartCreation and CancelCreation.
        /// </summary>
        private bool m_isInCreationMode;

        protected bool IsInCreationMode
        {
            get
            {
                return m_isInCreationMode;
            }
            set
            {
                m_isInCreationMode = value;
            }
        }

        /// <summary>
        /// Reflects the create tab, not whether pointer creation is running; IsInCreationMode
        /// tracks that.
        /// </summary>
        protected bool IsCreatingNew => m_createItemTabToggle.IsToggledOn;

        [Inject]
        private void Construct(IProjectService projectService, IPointerService pointerService, IScalingService scalingService, ISelectHoverService selectHoverService, IConceptModelingService conceptModelingService, ICommandBusWithSync commandBusWithSync)
        {
            m_projectService = projectService;
            m_pointerService = pointerService;
            m_scalingService = scalingService;
            m_selectHoverService = selectHoverService;
            m_conceptModelingService = conceptModelingService;
            m_commandBusWithSync = commandBusWithSync;
        }

        protected override void Awake()
        {
            base.Awake();
            m_projectService.ViewModelAdded += OnViewModelAdded;
            m_projectService.ViewModelRemoving += OnViewModelRemoved;
            m_editItemTabToggle.OnClick += OnEditItemToggleClicked;
            m_createItemTabToggle.OnClick += OnCreateItemToggle;
            m_toggleButtonHelper.OnClick += OnCreateNewItemToggle;
        }

        protected virtual void OnEnable()
        {
            // Selection events are only followed while the panel is enabled; ValidateButtons then
            // opens the edit tab if the dropdown has entries, else the create tab.
            m_selectHoverService.OnSelected += OnSelected;
            ValidateButtons();
        }

        protected virtual void OnDisable()
        {
            m_selectHoverService.OnSelected -= OnSelected;
            // Always stops listening to pointer clicks and resets the toggle, but cancels the
            // modeling mode only if this panel had started creation, so hiding an idle panel
            // leaves another component's mode alone.
            CancelCreation(IsInCreationMode);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_projectService.ViewModelAdded -= OnViewModelAdded;
            m_projectService.ViewModelRemoving -= OnViewModelRemoved;
            m_editItemTabToggle.OnClick -= OnEditItemToggleClicked;
            m_createItemTabToggle.OnClick -= OnCreateItemToggle;
            m_toggleButtonHelper.OnClick -= OnCreateNewItemToggle;
        }

        protected override List<string> GetDropdownNames()
        {
            List<string> result = new List<string>();
            if (m_projectService.ProjectViewModel != null)
            {
                // GetType equality excludes subclasses of T, and unmodelled items are skipped;
                // with no project loaded the list stays empty.
                IEnumerable<BaselineZ.Platform.Unity.Controllers.IItemViewModel> source = from x in m_projectService.ProjectViewModel.ItemViewModels
                                                          where x.GetType() == typeof(T)
                                                          where x.Item.IsModelled
                                                          select x;
                if (source.Count() > 0)
                {
                    result = source.Select((BaselineZ.Platform.Unity.Controllers.IItemViewModel x) => x.Name).ToList();
                }
            }
            return result;
        }

        protected void StartCreation()
        {
            // The hover filter comes from the subclass's IsObjectHoveredSuitable, and the dropdown
            // is locked so the chosen item cannot change mid-creation.
            m_pointerService.OnPointerClicked += OnPointerClicked;
            IsInCreationMode = true;
            m_conceptModelingService.ChangeModelingMode(m_pointerGraphicTemplate, null, IsObjectHoveredSuitable, selectOnly: false);
            // Subscribed after ChangeModelingMode, so any switch raised by this very call does not
            // end creation at once.
            m_conceptModelingService.ModelingModeSwitched += OnModelingModeSwitched;
            m_dropdown.interactable = false;
        }

        protected void CancelCreation(bool signalModelingService = true)
        {
            m_pointerService.OnPointerClicked -= OnPointerClicked;
            // Resetting the toggle here keeps the button in step however creation ends: a
            // completed click, a mode switch, the button itself or OnDisable.
            m_toggleButtonHelper.SetToggle(isOn: false);
            IsInCreationMode = false;
            m_conceptModelingService.ModelingModeSwitched -= OnModelingModeSwitched;
            if (signalModelingService)
            {
                m_conceptModelingService.CancelModelingMode();
            }
            m_dropdown.interactable = true;
        }

        /// <summary>
        /// The default has no redirect; an override can map a selected object of another type to an
        /// item for this panel, which then opens the edit tab without reselecting in the scene.
        /// </summary>
        protected virtual bool GetItemRedirect(Selectable selectable, out IItem item)
        {
            item = null;
            return false;
        }

        private bool GetSelectedItem(Selectable selectable, out IItem item, out bool isRedirect)
        {
            isRedirect = false;
            IGameObjectViewModel connectedViewModel = selectable.ConnectedViewModel;
            // A direct T view model is tried first; the redirect is only consulted otherwise.
            if (connectedViewModel is T viewModel)
            {
                item = viewModel.Item;
            }
            else if (GetItemRedirect(selectable, out item))
            {
                isRedirect = true;
            }
            // False when neither path yielded an item.
            return item != null;
        }

        private void ValidateButtons()
        {
            // The edit tab is hidden while no modelled item of type T exists, leaving only the
            // create tab.
            bool hasOptions = m_dropdown.options.Count > 0;
            m_editItemTabToggle.gameObject.SetActive(hasOptions);
            if (hasOptions)
            {
                OnEditItemToggle();
            }
            else
            {
                OnCreateItemToggle();
            }
        }

        private void OnEditItemToggleClicked()
        {
            OnEditItemToggle();
        }

        private void OnEditItemToggle(bool isRedirect = false)
        {
            m_editItemTabToggle.SetToggle(isOn: true);
            m_createItemTabToggle.SetToggle(isOn: false);
            m_editSpecificSettings.SetActive(value: true);
            m_createSpecificSettings.SetActive(value: false);
            // Guards against a dropdown value past the end of the options before looking up the
            // view model.
            if (m_dropdown.options.Count > m_dropdown.value)
            {
                SetViewModel(m_selectedStringValue, isRedirect);
            }
        }

        private void OnCreateItemToggle()
        {
            m_editItemTabToggle.SetToggle(isOn: false);
            m_createItemTabToggle.SetToggle(isOn: true);
            m_editSpecificSettings.SetActive(value: false);
            m_createSpecificSettings.SetActive(value: true);
            // The edit selection is cleared; ShowTemplate then resets the subclass fields for a
            // new item.
            m_selectedViewModel = default(T);
            ShowTemplate();
        }

        private void OnViewModelAdded(object sender, ViewModelEventArgs e)
        {
            m_dropdown.Hide();
            // Same filter as GetDropdownNames, so entries added and removed here match the initial
            // list; ValidateButtons may then switch tabs, for example to create after the last
            // entry goes.
            if (e.ItemViewModel.GetType() == typeof(T) && e.ItemViewModel.Item.IsModelled)
            {
                AddDropdownItem(e.ItemViewModel.Name, onlyRed: false);
            }
            ValidateButtons();
        }

        private void OnViewModelRemoved(object sender, ViewModelEventArgs e)
        {
            m_dropdown.Hide();
            if (e.ItemViewModel.GetType() == typeof(T) && e.ItemViewModel.Item.IsModelled)
            {
                RemoveDropdownItem(e.ItemViewModel.Name);
            }
            ValidateButtons();
        }

        private void OnSelected(Selectable selectable)
        {
            if (selectable != null && selectable.IsViewModel && GetSelectedItem(selectable, out var item, out var isRedirect) && item.IsModelled)
            {
                // The option is found by its text, so the item's name must be in the dropdown or
                // First throws; with duplicate names the first entry wins.
                m_dropdown.value = m_dropdown.options.IndexOf(m_dropdown.options.First((TMP_Dropdown.OptionData x) => x.text == item.Name));
                OnEditItemToggle(isRedirect);
            }
            else
            {
                // Any other selection, including a null one, opens the create tab.
                OnCreateItemToggle();
            }
        }

        private void OnCreateNewItemToggle()
        {
            m_toggleButtonHelper.SetToggle(!m_toggleButtonHelper.IsToggledOn);
            m_dropdown.Hide();
            if (m_toggleButtonHelper.IsToggledOn)
            {
                StartCreation();
            }
            else
            {
                CancelCreation();
            }
        }

        /// <summary>
        /// The handler is async void, so the pointer service does not wait for the subclass. A
        /// click counts only when both a hit position and a target object are available, and the
        /// position is converted from scene to domain coordinates by the scaling service.
        /// </summary>
        private async void OnPointerClicked(IBaselineZInteractor baselineZInteractor)
        {
            if (baselineZInteractor.TryGetPointerPositionOnObject(out var position) && baselineZInteractor.TryGetTargetGameObject(out var target))
            {
                Vector3 geoModelLocation = m_scalingService.ConvertToDomain(position);
                if (await OnPointerClickedDuringCreation(geoModelLocation, target, Selectable.GetSelectable(target)))
                {
                    // A true result means the subclass finished its item; creation ends with the
                    // modeling mode cancelled, and the admin entry for T is then shown.
                    CancelCreation();
                    EnableAdmin();
                }
            }
        }

        private async void EnableAdmin()
        {
            // The admin view model for T may not exist yet right after creation, so this waits for
            // IsAdminAvailable before looking it up; the first admin view model of that type is
            // the one made visible.
            await UnityThreadHelperService.WaitUntil(IsAdminAvailable, 20, 30f);
            AdminVisibleCommandDto adminVisibleCommandDto = new AdminVisibleCommandDto
            {
                Guid = m_projectService.ProjectViewModel.AdminViewModelContainer.AdminViewModels.First((IAdminViewModel x) => x.ViewModelType == typeof(T)).Guid,
                Visible = true
            };
            await m_commandBusWithSync.DispatchAsync(adminVisibleCommandDto);
        }

        private bool IsAdminAvailable()
        {
            return m_projectService.ProjectViewModel.AdminViewModelContainer.AdminViewModels.Any((IAdminViewModel x) => x.ViewModelType == typeof(T));
        }

        protected abstract void RefreshPanel();

        protected abstract void ShowTemplate();

        protected abstract Task<bool> OnPointerClickedDuringCreation(Vector3 geoModelLocation, GameObject currentPointerTarget, Selectable selectable);

        /// <summary>
        /// Another modeling mode has replaced creation and must not be cancelled here, hence
        /// signalModelingService false.
        /// </summary>
        protected virtual void OnModelingModeSwitched()
        {
            CancelCreation(signalModelingService: false);
        }

        protected abstract bool IsObjectHoveredSuitable(HitEventData hitEventData);

        protected override void OnDropdownChanged(int value, string name)
        {
            // Dropdown names are the key used to find the view model.
            SetViewModel(name);
        }

        protected async void SetViewModel(string name, bool isRedirected = false)
        {
            // Takes the first view model of exactly type T with this name; First throws if none
            // matches.
            m_selectedViewModel = (T)m_projectService.ProjectViewModel.ItemViewModels.Where((BaselineZ.Platform.Unity.Controllers.IItemViewModel x) => x.GetType() == typeof(T)).First((BaselineZ.Platform.Unity.Controllers.IItemViewModel x) => x.Name == name);
            // The scene object may not be connected yet right after creation, so this waits before
            // selecting it; the create tab may drop the view model meanwhile, which ends the wait.
            await UnityThreadHelperService.WaitUntil(IsReady, 20, 30f);
            if (m_selectedViewModel == null)
            {
                return;
            }
            // A redirected selection came from another selected object, so that selection is kept;
            // an inactive panel also skips scene selection, while RefreshPanel still runs.
            if (!isRedirected && m_selectedViewModel.TryGetViewModelConnection<IViewModelConnection>(out var connection) && gameObject.activeInHierarchy)
            {
                m_selectHoverService.SetSelection(Selectable.GetSelectable(connection.gameObject));
            }
            RefreshPanel();
        }

        private bool IsReady()
        {
            // Returns true for null, so WaitUntil stops polling once the selection has been
            // cleared.
            return m_selectedViewModel == null || m_selectedViewModel.TryGetViewModelConnection<IViewModelConnection>(out var _);
        }
    }
}
