using System;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZPlatform.Systems.Pointers.PointerVisual;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Services.Interfaces
{
    /// <summary>
    /// Concept modelling: drawing new items into the model. One modelling mode at a time takes the
    /// pointer; starting another or cancelling ends it, which ModelingModeSwitched tells.
    /// </summary>
    public interface IConceptModelingService
    {
        event Action ModelingModeSwitched;

        /// <summary>
        /// Whether the modelling panel is open.
        /// </summary>
        bool ModelingActive { get; set; }

        /// <summary>
        /// Starts a mode: the pointer shows the template (with the sprite, if given) and marks the
        /// objects the filter accepts; unless selectOnly, clicks no longer change the selection.
        /// </summary>
        void ChangeModelingMode(PointerGraphicTemplate pointerGraphicTemplate, Sprite customSprite, Func<HitEventData, bool> isObjectSuitable, bool selectOnly);

        void CancelModelingMode();

        /// <summary>
        /// Deletes the modelled item, and the items under it, as a synced, undoable step.
        /// </summary>
        Task DeleteModeledItem(IItemViewModel viewModel);
    }
}
