/*
 * On click, asks the concept modelling service to delete the current selection, provided its view
 * model is an item view model whose item is modelled.
 */
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZHead.Systems.Modeling;
using Zenject;

namespace Talneto.BaselineZPlatform.Systems.Modeling
{
    /// <summary>
    /// Deletes the selected item; valid while that is a modelled item.
    /// </summary>
    public class DeleteAction : ModelingAction
    {
        private ISelectHoverService m_selectHoverService;
        private IConceptModelingService m_conceptModelingService;

        [Inject]
        private void Construct(ISelectHoverService selectHoverService, IConceptModelingService conceptModelingService)
        {
            m_selectHoverService = selectHoverService;
            m_conceptModelingService = conceptModelingService;
        }

        /// <summary>
        /// Null when nothing is selected or the view model is not an IItemViewModel; it is read
        /// afresh on each access.
        /// </summary>
        private IItemViewModel Selected => m_selectHoverService.CurrentSelection != null ? m_selectHoverService.CurrentSelection.ConnectedViewModel as IItemViewModel : null;

        public bool GetIsValid()
        {
            return Selected != null && Selected.Item.IsModelled;
        }

        public override void OnClick()
        {
            // The check is repeated here, so a click with an invalid selection does nothing.
            if (GetIsValid())
            {
                m_conceptModelingService.DeleteModeledItem(Selected);
            }
        }
    }
}
