using System;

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
    }
}
