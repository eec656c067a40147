using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Cloud.Projects.RoomPresentation;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts;

namespace Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service
{
    /// <summary>
    /// Sets up the presentation of the room: its saved states and its steps.
    /// </summary>
    public interface IPresentationSetupService
    {
        event Action RoomStatesInitialized;

        event Action RoomStatesCleared;

        event Action<RoomPresentation> PresentationImporterStarted;

        event Action ManualUpdateFinished;

        event Action<PresentationRole> PresentationRoleChanged;

        event Action<PresentationRoomState> StepSelected;

        event Action<PresentationRoomState> StepAdded;

        event Action<PresentationRoomState> StepDeleted;

        event Action<PresentationRoomState> StepUpdated;

        event Action<bool> PublishPresentationChanged;

        event Action<SyncState> SyncStateChanged;

        PresentationRole SelectedPresentationRole { get; set; }

        event Action<PresentationFeatures> OnFeaturesUpdated;

        /// <summary>
        /// The steps in order.
        /// </summary>
        List<PresentationRoomState> RoomStates { get; }

        bool IsRoomStatesInitialized { get; }

        /// <summary>
        /// The selected step, or null.
        /// </summary>
        PresentationRoomState SelectedRoomState { get; }

        /// <summary>
        /// The selected step's index, or -1.
        /// </summary>
        int SelectedStepIndex { get; }

        bool IsSpectator { get; }

        /// <summary>
        /// Whether a user who may edit the presentation watches it as its spectators do.
        /// </summary>
        bool IsSimulatedSpectator { get; }

        /// <summary>
        /// Whether the user may create and edit the presentation.
        /// </summary>
        bool CanEdit { get; }

        bool IsPresentationRoom { get; }

        bool IsPresentationPublished { get; }

        /// <summary>
        /// Whether the audience may use the controls while a published presentation runs.
        /// </summary>
        bool DoEnableControls { get; set; }

        SyncState SyncState { get; }

        /// <summary>
        /// Selects the step and shows the room as it holds it.
        /// </summary>
        void LoadRoomState(PresentationRoomState roomState);

        /// <summary>
        /// Selects the step at the index, if there is one.
        /// </summary>
        void LoadRoomState(int index);

        void LoadRoomStateFromClick(int index);

        /// <summary>
        /// Adds a step of what the room shows now, after the last, and selects it.
        /// </summary>
        Task<PresentationRoomState> CreateNewRoomState();

        /// <summary>
        /// Takes what the room shows now into the step.
        /// </summary>
        void UpdateRoomState(PresentationRoomState roomState);

        void DeleteRoomState(PresentationRoomState roomState);

        void DeleteAllSavedRoomStates();

        void ResetCompletedSteps();

        /// <summary>
        /// Publishes the presentation, or takes it back.
        /// </summary>
        void SetPublishState();

        /// <summary>
        /// Keeps the presentation in the cloud project.
        /// </summary>
        Task SaveToCloud();

        /// <summary>
        /// Reads the presentation again from where it is kept.
        /// </summary>
        Task RefreshPresentation();
    }
}
