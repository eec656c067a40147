/*
 * Tracks whether a modelling mode holds the pointer. Starting a mode requests a pointer change and
 * sets click selection, and cancelling undoes both. ModelingModeSwitched fires when a running mode
 * ends, whether another mode replaces it or it is cancelled. Deleting gathers the item and its
 * direct children from the project and hands them to the item-change dispatcher.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Systems.Pointers.PointerVisual;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Concept modelling: drawing new items into the model.
    /// </summary>
    public class ConceptModelingService : IConceptModelingService
    {
        private readonly PointerService m_pointerService;
        private readonly SelectHoverService m_selectHoverService;
        private readonly ItemChangeService m_itemChanges;
        private readonly IProjectService m_projectService;
        /// <summary>
        /// True from ChangeModelingMode until CancelModelingMode; it is separate from
        /// ModelingActive, which nothing in this class reads.
        /// </summary>
        private bool m_inMode;

        public ConceptModelingService(PointerService pointerService, SelectHoverService selectHoverService, ItemChangeService itemChanges, IProjectService projectService)
        {
            m_pointerService = pointerService;
            m_selectHoverService = selectHoverService;
            m_itemChanges = itemChanges;
            m_projectService = projectService;
        }

        public event Action ModelingModeSwitched;

        public bool ModelingActive { get; set; }

        public void ChangeModelingMode(PointerGraphicTemplate pointerGraphicTemplate, Sprite customSprite, Func<HitEventData, bool> isObjectSuitable, bool selectOnly)
        {
            // Starting the first mode raises nothing, while switching raises the event before the
            // new pointer request.
            if (m_inMode)
            {
                ModelingModeSwitched?.Invoke();
            }
            m_inMode = true;
            m_pointerService.RequestPointerChange(pointerGraphicTemplate, customSprite, isObjectSuitable);
            m_selectHoverService.SelectOnClick = selectOnly;
        }

        public void CancelModelingMode()
        {
            // Cancelling with no active mode does nothing, so the pointer change is not cancelled
            // twice and the event is not raised.
            if (!m_inMode)
            {
                return;
            }
            m_inMode = false;
            m_pointerService.CancelPointerChange();
            // Always restored to true, whatever it was before the mode began.
            m_selectHoverService.SelectOnClick = true;
            ModelingModeSwitched?.Invoke();
        }

        public Task DeleteModeledItem(IItemViewModel viewModel)
        {
            // Only the item and items whose Parent is that item match; grandchildren are left out.
            var items = m_projectService.Project.Items.Where(item => item == viewModel.Item || item.Parent == viewModel.Item).ToList();
            return m_itemChanges.Dispatch(items, Enumerable.Empty<Platform.Core.Objects.Item>());
        }
    }
}
