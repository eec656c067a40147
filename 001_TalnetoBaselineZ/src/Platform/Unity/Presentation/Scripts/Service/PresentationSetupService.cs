/*
 * Keeps the room's ordered step list, the selected step, the feature flags, the user's role and a
 * sync state, and raises an event for each change. A project load fetches a presentation, sets the
 * role, rebuilds the list through Import and selects the first step; a refresh also rebuilds the
 * list but keeps the selected position where it can. Step edits and feature changes mark
 * NotSynced, while Import and a successful SaveToCloud mark Synced. Renumber runs after each add,
 * delete and import.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Talneto.BaselineZ.Geology.Demo;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Core.Cloud.Projects.RoomPresentation;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Utils;

namespace Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service
{
    /// <summary>
    /// The room's presentation set-up. A user starts on their own (Individual) until a presentation
    /// gives them another role. An opened project's presentation comes from its demo dataset or
    /// its cloud project; its steps are selected, added, updated and deleted here, and a cloud
    /// project's presentation is saved back to the cloud.
    /// </summary>
    public class PresentationSetupService : IPresentationSetupService, IProjectLoadHandler, IProjectCloseHandler
    {
        private readonly IProjectService m_projectService;
        private readonly IUserProjectPermissionsService m_permissions;
        private readonly IBaselineZCloudService m_cloudService;
        private readonly IDemoMetaDataProviderService m_demoService;
        /// <summary>
        /// Handed out as-is by RoomStates, so callers share this very list; its order is the step
        /// order, and Renumber writes each step's position into StepIndex.
        /// </summary>
        private readonly List<PresentationRoomState> m_roomStates = new List<PresentationRoomState>();
        /// <summary>
        /// Individual until a project load or close sets it; the property setter raises
        /// PresentationRoleChanged only on a real change.
        /// </summary>
        private PresentationRole m_selectedPresentationRole = PresentationRole.Individual;
        private PresentationFeatures m_features;
        private SyncState m_syncState = SyncState.Synced;

        public PresentationSetupService(IProjectService projectService, IUserProjectPermissionsService permissions,
            IBaselineZCloudService cloudService, IDemoMetaDataProviderService demoService)
        {
            m_projectService = projectService;
            m_permissions = permissions;
            m_cloudService = cloudService;
            m_demoService = demoService;
        }

        public event Action RoomStatesInitialized;
        public event Action RoomStatesCleared;
        public event Action<RoomPresentation> PresentationImporterStarted;
        public event Action ManualUpdateFinished;
        public event Action<PresentationRole> PresentationRoleChanged;
        public event Action<PresentationRoomState> StepSelected;
        public event Action<PresentationRoomState> StepAdded;
        public event Action<PresentationRoomState> StepDeleted;
        public event Action<PresentationRoomState> StepUpdated;
        public event Action<bool> PublishPresentationChanged;
        public event Action<SyncState> SyncStateChanged;
        public event Action<PresentationFeatures> OnFeaturesUpdated;

        public int ProjectLoadCallbackIndex => 0;

        public int ProjectCloseCallbackIndex => 0;

        public List<PresentationRoomState> RoomStates => m_roomStates;

        public bool IsRoomStatesInitialized { get; private set; }

        public PresentationRoomState SelectedRoomState { get; private set; }

        public int SelectedStepIndex => SelectedRoomState?.StepIndex ?? -1;

        public bool IsSpectator => SelectedPresentationRole == PresentationRole.Spectator;

        public bool IsSimulatedSpectator => IsSpectator && CanEdit;

        public bool CanEdit => m_permissions.HasPresentationCreationPermission();

        public bool IsPresentationRoom { get; set; }

        public bool IsPresentationPublished { get; set; }

        public bool DoEnableControls
        {
            // Backed by the AllowAnchorGesture flag; setting it goes through SetFeature, so an
            // unchanged value raises nothing and a change marks NotSynced.
            get => m_features.HasFlag(PresentationFeatures.AllowAnchorGesture);
            set => SetFeature(PresentationFeatures.AllowAnchorGesture, value);
        }

        public SyncState SyncState
        {
            get => m_syncState;
            private set
            {
                m_syncState = value;
                // Raised on every assignment, even one that repeats the current value, unlike the
                // role setter.
                SyncStateChanged?.Invoke(value);
            }
        }

        public PresentationRole SelectedPresentationRole
        {
            get => m_selectedPresentationRole;
            set
            {
                if (m_selectedPresentationRole == value)
                {
                    return;
                }

                m_selectedPresentationRole = value;
                PresentationRoleChanged?.Invoke(value);
            }
        }

        #region Project

        /// <summary>
        /// Imports the opened project's presentation: a published one that the user may not edit
        /// makes them its spectator, any other leaves them on their own. The first step is selected.
        /// </summary>
        public async void OnProjectLoad()
        {
            var presentation = await FetchPresentation();
            // The fetch can finish after the project was closed; returning here keeps a late reply
            // from filling a closed room.
            if (m_projectService.Project == null)
            {
                return;
            }

            var published = presentation != null && presentation.Features.HasFlag(PresentationFeatures.Published);
            // Example: a published presentation and no creation permission gives Spectator;
            // published with permission, unpublished, or no presentation at all gives Individual.
            SelectedPresentationRole = published && !CanEdit ? PresentationRole.Spectator : PresentationRole.Individual;
            Import(presentation);
            LoadRoomState(0);
        }

        public void OnProjectClose()
        {
            m_roomStates.Clear();
            SelectedRoomState = null;
            IsRoomStatesInitialized = false;
            IsPresentationRoom = IsPresentationPublished = false;
            m_features = PresentationFeatures.None;
            // Unlike Import with no presentation, closing also resets the room, published and
            // feature values; this event fires before the role becomes None, so its listeners
            // still see the old role.
            RoomStatesCleared?.Invoke();
            SelectedPresentationRole = PresentationRole.None;
        }

        public async Task RefreshPresentation()
        {
            var index = SelectedStepIndex;
            Import(await FetchPresentation());
            // Example: with step 3 selected and a refreshed list of 2 steps, Min(Max(3, 0), 1)
            // selects index 1; no selection (-1) becomes 0; an empty list gives -1, which is
            // ignored.
            LoadRoomState(Math.Min(Math.Max(index, 0), m_roomStates.Count - 1));
            ManualUpdateFinished?.Invoke();
        }

        /// <summary>
        /// A demo's presentation is a copy of its dataset's; a cloud project's is read from the
        /// cloud. Null when the project has none.
        /// </summary>
        private async Task<RoomPresentation> FetchPresentation()
        {
            // While a cloud project is active, the demo dataset is not consulted.
            var cloudProject = m_cloudService.Projects.ActiveProject;
            if (cloudProject != null)
            {
                return await cloudProject.GetPresentation();
            }

            var dataset = m_projectService.SelectedProject == null ? null : m_demoService.GetProjectData(m_projectService.SelectedProject.Name);
            // The JSON round trip builds a separate object graph, so edits to the steps leave the
            // demo dataset's presentation untouched.
            return dataset?.Presentation == null ? null : JsonConvert.DeserializeObject<RoomPresentation>(JsonConvert.SerializeObject(dataset.Presentation));
        }

        /// <summary>
        /// Takes the presentation's steps and features; without a presentation there are no steps
        /// and the room's presentation flags stay as they are.
        /// </summary>
        private void Import(RoomPresentation presentation)
        {
            m_roomStates.Clear();
            SelectedRoomState = null;
            if (presentation != null)
            {
                // Raised before the list is filled, so listeners see the new presentation while
                // the step list is still empty.
                PresentationImporterStarted?.Invoke(presentation);
                // The presentation's own step objects go into the list; nothing is copied.
                m_roomStates.AddRange(presentation.RoomStates);
                IsPresentationRoom = true;
                IsPresentationPublished = presentation.Features.HasFlag(PresentationFeatures.Published);
                m_features = presentation.Features;
                OnFeaturesUpdated?.Invoke(m_features);
                PublishPresentationChanged?.Invoke(IsPresentationPublished);
            }

            Renumber();
            IsRoomStatesInitialized = true;
            // An import counts as synced, so any NotSynced state left by unsaved edits is dropped.
            SyncState = SyncState.Synced;
            RoomStatesInitialized?.Invoke();
        }

        #endregion

        #region Steps

        public void LoadRoomState(PresentationRoomState roomState)
        {
            if (roomState == null)
            {
                return;
            }

            // Set before Apply and the event, so StepSelected listeners can already read
            // SelectedRoomState and SelectedStepIndex.
            SelectedRoomState = roomState;
            // Without a project collection the step is still selected, but nothing in the scene
            // moves.
            if (m_projectService.ProjectCollection != null)
            {
                roomState.Apply(m_projectService.ProjectCollection.transform);
            }

            StepSelected?.Invoke(roomState);
        }

        public void LoadRoomState(int index)
        {
            // Out-of-range indexes, -1 included, are ignored and the current selection stays.
            if (index >= 0 && index < m_roomStates.Count)
            {
                LoadRoomState(m_roomStates[index]);
            }
        }

        public void LoadRoomStateFromClick(int index)
        {
            LoadRoomState(index);
        }

        public Task<PresentationRoomState> CreateNewRoomState()
        {
            var roomState = new PresentationRoomState();
            // Needs a project collection, unlike LoadRoomState, and captures its current state
            // into a new last step.
            roomState.Capture(m_projectService.ProjectCollection.transform);
            m_roomStates.Add(roomState);
            Renumber();
            StepAdded?.Invoke(roomState);
            SyncState = SyncState.NotSynced;
            // Selecting last makes StepSelected follow StepAdded and the SyncStateChanged for
            // NotSynced.
            LoadRoomState(roomState);
            return Task.FromResult(roomState);
        }

        public void UpdateRoomState(PresentationRoomState roomState)
        {
            // Overwrites the step with the collection's current state; list order is unchanged, so
            // no renumbering is needed.
            roomState.Capture(m_projectService.ProjectCollection.transform);
            StepUpdated?.Invoke(roomState);
            SyncState = SyncState.NotSynced;
        }

        public void DeleteRoomState(PresentationRoomState roomState)
        {
            // Removes the first matching entry; for a step not in the list, the event and
            // NotSynced still follow.
            m_roomStates.Remove(roomState);
            Renumber();
            // No other step is chosen in place of a deleted selected one, and StepSelected is not
            // raised.
            if (SelectedRoomState == roomState)
            {
                SelectedRoomState = null;
            }

            StepDeleted?.Invoke(roomState);
            SyncState = SyncState.NotSynced;
        }

        public void DeleteAllSavedRoomStates()
        {
            m_roomStates.Clear();
            SelectedRoomState = null;
            // Same event as a project close, but role, room flags and features stay as they are.
            RoomStatesCleared?.Invoke();
            SyncState = SyncState.NotSynced;
        }

        public void ResetCompletedSteps()
        {
            m_roomStates.ForEach(roomState => roomState.IsCompleted = false);
        }

        /// <summary>
        /// Chapters are numbered in order; a step takes its chapter's number and its own place
        /// after it.
        /// </summary>
        private void Renumber()
        {
            // Example: step, chapter, step, step, chapter, step are numbered 1, 1, 1.1, 1.2, 2,
            // 2.1; steps before any chapter count from 1.
            int chapter = 0, step = 0;
            for (int i = 0; i < m_roomStates.Count; i++)
            {
                var roomState = m_roomStates[i];
                roomState.StepIndex = i;
                if (roomState.IsChapter)
                {
                    chapter++;
                    step = 0;
                    roomState.StepNumber_MultilevelFormat = chapter.ToString();
                }
                else
                {
                    step++;
                    roomState.StepNumber_MultilevelFormat = chapter == 0 ? step.ToString() : $"{chapter}.{step}";
                }
            }
        }

        #endregion

        #region Publish and sync

        public void SetPublishState()
        {
            // Toggles rather than sets: each call flips IsPresentationPublished and writes it into
            // the Published flag; the event fires even when SetFeature finds no change.
            IsPresentationPublished = !IsPresentationPublished;
            SetFeature(PresentationFeatures.Published, IsPresentationPublished);
            PublishPresentationChanged?.Invoke(IsPresentationPublished);
        }

        /// <summary>
        /// Only a cloud project keeps its presentation; a local demo's stays as it is.
        /// </summary>
        public async Task SaveToCloud()
        {
            var cloudProject = m_cloudService.Projects.ActiveProject;
            if (cloudProject == null)
            {
                DebugTools.LogWarning("Only a cloud project's presentation can be saved.");
                return;
            }

            SyncState = SyncState.Syncning;
            // The steps go in a new list, but the step objects in it are the ones this service
            // keeps editing.
            var saved = await cloudProject.SavePresentation(new RoomPresentation { Features = m_features, RoomStates = new List<PresentationRoomState>(m_roomStates) });
            // A failed save leaves NotSynced; this class never sets Disconnected.
            SyncState = saved ? SyncState.Synced : SyncState.NotSynced;
        }

        private void SetFeature(PresentationFeatures feature, bool on)
        {
            // Example: with Published and AllowAnchorGesture set, turning AllowAnchorGesture off
            // leaves Published; turning it off again yields the same value, so nothing is raised.
            var features = on ? m_features | feature : m_features & ~feature;
            if (features == m_features)
            {
                return;
            }

            m_features = features;
            SyncState = SyncState.NotSynced;
            OnFeaturesUpdated?.Invoke(features);
        }

        #endregion
    }
}
