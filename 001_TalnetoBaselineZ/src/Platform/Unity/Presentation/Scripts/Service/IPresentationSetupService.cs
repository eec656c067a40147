using System;
using Talneto.BaselineZ.Platform.Core.Cloud.Projects.RoomPresentation;

namespace Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service
{
    /// <summary>
    /// Sets up the presentation of the room: its saved states and its steps.
    /// </summary>
    public interface IPresentationSetupService
    {
        event Action RoomStatesInitialized;

        event Action<RoomPresentation> PresentationImporterStarted;

        event Action ManualUpdateFinished;

        event Action<PresentationRole> PresentationRoleChanged;

        PresentationRole SelectedPresentationRole { get; }

        event Action<PresentationFeatures> OnFeaturesUpdated;

        bool IsPresentationRoom { get; }

        bool IsPresentationPublished { get; }

        /// <summary>
        /// Whether the audience may use the controls while a published presentation runs.
        /// </summary>
        bool DoEnableControls { get; }
    }
}
