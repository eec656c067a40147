/*
 * A toggle button that switches the modeling service into a delete mode and back. Turning it on
 * subscribes to object clicks and sets a modeling mode whose hover filter accepts only objects
 * that carry a valid DeleteAction or belong to a modelled item. A click on such an object then
 * runs that action or asks the modeling service to delete the item. When the service reports a
 * mode switch, the toggle turns itself off and leaves the service's current mode alone.
 */
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.GameObjectComponents;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using Talneto.BaselineZPlatform.Systems.Modeling;
using Talneto.BaselineZPlatform.Systems.Pointers.PointerVisual;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu
{
    public class DeleteItemsToggle : MonoBehaviour
    {
        [SerializeField]
        private ToggleButtonHelper m_toggleButtonHelper;

        [SerializeField]
        private PointerGraphicTemplate pointerGraphicTemplate;

        private ISelectHoverService m_selectHoverService;

        private IConceptModelingService m_conceptModelingService;

        [Inject]
        private void Construct(ISelectHoverService selectHoverService, IConceptModelingService conceptModelingService)
        {
            m_selectHoverService = selectHoverService;
            m_conceptModelingService = conceptModelingService;
        }

        private void Awake()
        {
            // OnClick binds to the parameterless overload, which flips the current toggle state.
            m_toggleButtonHelper.OnClick += OnButtonToggled;
        }

        private void OnDestroy()
        {
            m_toggleButtonHelper.OnClick -= OnButtonToggled;
            // Removing handlers that were never added has no effect, so this runs correctly
            // whether or not delete mode is on.
            m_selectHoverService.OnObjectClicked -= OnObjectClicked;
            m_conceptModelingService.ModelingModeSwitched -= OnModelingModeSwitched;
        }

        private void OnModelingModeSwitched()
        {
            // Another mode has taken over, so only the toggle and subscriptions are reset;
            // cancelModeling false leaves the service's current mode untouched.
            OnButtonToggled(false, cancelModeling: false);
        }

        private void OnButtonToggled()
        {
            OnButtonToggled(!m_toggleButtonHelper.IsToggledOn);
        }

        private void OnButtonToggled(bool doToggle, bool cancelModeling = true)
        {
            m_toggleButtonHelper.SetToggle(doToggle);
            if (m_toggleButtonHelper.IsToggledOn)
            {
                m_selectHoverService.OnObjectClicked += OnObjectClicked;
                // The hover filter uses the same tests as OnObjectClicked, so only objects a click
                // can act on are highlighted; a valid DeleteAction is checked before the item view
                // model.
                m_conceptModelingService.ChangeModelingMode(pointerGraphicTemplate, null, delegate (HitEventData x)
                {
                    if (x.TargetObject != null)
                    {
                        if (x.TargetObject.TryGetComponent<DeleteAction>(out var deleteAction) && deleteAction.GetIsValid())
                        {
                            return true;
                        }
                        if (x.TargetObject.TryGetComponent<IViewModelConnection>(out var connection) && connection.ViewModel is IItemViewModel itemViewModel)
                        {
                            return itemViewModel.Item.IsModelled;
                        }
                        return false;
                    }
                    return false;
                }, selectOnly: false);
                // Subscribing after ChangeModelingMode means any switch raised during that call
                // does not reach this toggle and turn it straight off again.
                m_conceptModelingService.ModelingModeSwitched += OnModelingModeSwitched;
            }
            else
            {
                m_selectHoverService.OnObjectClicked -= OnObjectClicked;
                m_conceptModelingService.ModelingModeSwitched -= OnModelingModeSwitched;
                if (cancelModeling)
                {
                    m_conceptModelingService.CancelModelingMode();
                }
            }
        }

        private void OnObjectClicked(HitEventData data)
        {
            // A valid DeleteAction takes priority over deleting the modelled item on the same
            // object.
            if (data.TargetObject.TryGetComponent<DeleteAction>(out var deleteAction) && deleteAction.GetIsValid())
            {
                deleteAction.OnClick();
            }
            else if (data.TargetObject.TryGetComponent<IViewModelConnection>(out var connection) && connection.ViewModel is IItemViewModel viewModel && viewModel.Item.IsModelled)
            {
                m_conceptModelingService.DeleteModeledItem(viewModel);
            }
        }
    }
}
