/*
 * Tracks information-point view models over a project's life and ties each one to the scene game
 * object of the item that owns it. New points get a fresh GUID id and are created by dispatching a
 * create command over the command bus. SpawnInformationPoint adds an InformationPoint to the
 * project item and keeps its owner, position and MD in m_initValues, and OnViewModelAdded copies
 * those values onto the view model when the project reports it. GameObjectAdded events do one of
 * two things. For an info point, the connection is recorded in ActiveSceneInfoPoints and parented
 * under its owner. For any other item, the info points it owns are collected into SceneInfoPoints
 * and their existing connections are reparented under its game object. Closing the project
 * destroys the timeline panel and empties every collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Commands.Dtos;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.MRTK.UIControl.InformationPoints;
using Talneto.BaselineZ.Platform.Unity;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.GameObjectComponents;
using Talneto.BaselineZ.Platform.Unity.InformationPoints;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using JetBrains.Annotations;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Core.Services
{
    /// <summary>
    /// Acts as a project load and close handler, using callback index 100 for both, and listens to
    /// the project service's view-model and game-object events.
    /// </summary>
    public  class InformationPointService : IInformationPointService, IProjectLoadHandler, IProjectHandler, IProjectCloseHandler
    {
        /// <summary>
        /// Information point event: called when info point is constructed
        /// </summary>
        public event Action<InformationPointViewModel> OnInfoPointViewModelAdded;
        /// <summary>
        /// Raised from OnInfoPointGameObjectAdded after the connection object is renamed and before
        /// it is recorded in the scene maps.
        /// </summary>
        public event Action<InformationPointViewModel> OnViewModelGameObjectAdded;

        /// <summary>
        /// Every info-point view model seen by OnViewModelAdded, from the repository or
        /// user-generated. LoadViewModelInfoPointViewModels filters it by owner id.
        /// </summary>
        private List<InformationPointViewModel> m_infoPointViewModels = new List<InformationPointViewModel>();
        /// <summary>
        /// Holds pending owner, local position and MD for points made by SpawnInformationPoint,
        /// keyed by the InformationPoint instance itself. The entry is removed once
        /// OnUserGeneratedViewModelAdded applies it.
        /// </summary>
        private Dictionary<InformationPoint, PointInitValues> m_initValues = new Dictionary<InformationPoint, PointInitValues>();
        /// <summary>
        /// Instantiated on first use by OpenMRTKAddTimelineItemPanel, reused after that, and
        /// destroyed on project close.
        /// </summary>
        private GameObject AddTimelineFilesPanel;

        /// <summary>
        /// Data collections
        /// </summary>
        public Dictionary<ItemId, IEnumerable<InformationPointViewModel>> AllSceneInfoPoints => SceneInfoPoints;
        /// <summary>
        /// Maps an owner item id to its info-point view models. The values are deferred LINQ
        /// sequences (Where or Union chains), so they are evaluated only when enumerated.
        /// AllSceneInfoPoints returns this same instance.
        /// </summary>
        public Dictionary<ItemId, IEnumerable<InformationPointViewModel>> SceneInfoPoints = new Dictionary<ItemId, IEnumerable<InformationPointViewModel>>();
        /// <summary>
        /// Maps each info-point view model to the connection components created for it in the
        /// scene. It is filled by OnInfoPointGameObjectAdded.
        /// </summary>
        public Dictionary<InformationPointViewModel, IEnumerable<InformationPointViewModelConnection>> ActiveSceneInfoPoints = new Dictionary<InformationPointViewModel, IEnumerable<InformationPointViewModelConnection>>();
        public List<InformationPointViewModel> AllInfoViewModels => m_infoPointViewModels;

        /// <summary>
        /// Dependencies
        /// </summary>
        private IProjectService m_projectService;
        private IUnityThreadHelperService m_threadHelper; 
        /// <summary>
        /// Holds GUID-named points read from disk. OnUserGeneratedViewModelAdded checks membership
        /// here to decide whether to dispatch a create command. Entries are dropped only by
        /// ClearAll.
        /// </summary>
        private List<InformationPoint> m_sendCreateCommand = new List<InformationPoint>();
        /// <summary>
        /// Category assigned to every point built by SpawnInformationPoint.
        /// </summary>
        private static string UserGeneratedCategory = "UserGenerated";


        public int ProjectLoadCallbackIndex { get; } = 100; // Callback sequence: 100
        public int ProjectCloseCallbackIndex { get; } = 100;

        /// <summary>
        /// Subscribes at construction, so events raised from then on are handled. RemoveListeners
        /// detaches the same two handlers.
        /// </summary>
        public InformationPointService(IProjectService projectService, IUnityThreadHelperService unityThreadHelperService)
        {
            m_projectService = projectService;
            m_threadHelper = unityThreadHelperService;

            AddListeners();

        }

        public void AddListeners()
        {
            m_projectService.ViewModelAdded += OnViewModelAdded;
            m_projectService.GameObjectAdded += OnGameObjectAdded;
        }

        /// <summary>
        /// Clears only SceneInfoPoints, through its alias. The other collections are emptied on
        /// project close.
        /// </summary>
        public void OnProjectLoad()
        {
            AllSceneInfoPoints.Clear();
        }

        /// <summary>
        /// Names that don't parse as a GUID are logged and ignored. GUID-named points are
        /// remembered for OnUserGeneratedViewModelAdded and then added to the project.
        /// </summary>
        private void OnReadPointFromDisk(InformationPoint point)
        {
            if (!Guid.TryParse(point.Name, out var newGuid))
            {
                Debug.Log("Not a valid guid -- must be repo: " + point.Name);
                return;
            }

            m_sendCreateCommand.Add(point);
            m_projectService.Project.Add(point);
        }

        public void OnProjectClose()
        {
            GameObject.Destroy(AddTimelineFilesPanel);
            AddTimelineFilesPanel = null;
            ClearAll();
        }

        /// <summary>
        /// Empties the bookkeeping collections first. DestroyAllActiveInfoPoints then destroys the
        /// connections still held in ActiveSceneInfoPoints and clears that map.
        /// </summary>
        private void ClearAll()
        {
            m_sendCreateCommand.Clear();
            m_infoPointViewModels.Clear();
            m_initValues.Clear();
            SceneInfoPoints.Clear();
            DestroyAllActiveInfoPoints();
        }

        public void RemoveListeners()
        {
            m_projectService.ViewModelAdded -= OnViewModelAdded;
            m_projectService.GameObjectAdded -= OnGameObjectAdded;

        }

         /// <summary>
         /// Info-point game objects are registered and parented. For any other item, its owned
         /// points are collected first, so that OnItemViewModelConnectionCreated can find them in
         /// SceneInfoPoints.
         /// </summary>
         async void OnGameObjectAdded(object sender, GameObjectSyncEventArgs e)
        {
            if (e.ViewModel is InformationPointViewModel informationPointViewModel)
            {
                await OnInfoPointGameObjectAdded(informationPointViewModel, e.GameObject);
            }
            else
            {

                LoadViewModelInfoPointViewModels(e.ViewModel);
                OnItemViewModelConnectionCreated(e.ViewModel, e.GameObject);
            }
        }

        /// <summary>
        /// Returns silently when the owner or its item is null. The Where query is deferred and
        /// reads m_infoPointViewModels at the time it is enumerated.
        /// </summary>
        private void LoadViewModelInfoPointViewModels(IItemViewModel infoPointOwner)
        {
            if (infoPointOwner == null || infoPointOwner.Item == null) return;

            var infoPointViewModels = m_infoPointViewModels.Where(x =>
                x.OwnerItemId?.Equals(infoPointOwner.Item.ItemId) == true);

            AddActiveInfoPointViewModels(infoPointOwner.Item.ItemId, infoPointViewModels);
        }

        /// <summary>
        /// A null or empty id, or a null sequence, is ignored. An existing entry is merged with
        /// Union, which drops duplicates. For example, {A,B} merged with {B,C} gives {A,B,C}, and
        /// each merge wraps the previous sequence in another deferred layer.
        /// </summary>
        private void AddActiveInfoPointViewModels(string infoPointOwnerId, IEnumerable<InformationPointViewModel> itemInfoPoints)
        {
            if (string.IsNullOrEmpty(infoPointOwnerId) || itemInfoPoints == null)
            {
                return;
            }

            if (!SceneInfoPoints.ContainsKey(infoPointOwnerId))
            {
                SceneInfoPoints.Add(infoPointOwnerId, itemInfoPoints);
            }
            else
            {
                var itemPoints = SceneInfoPoints[infoPointOwnerId];
                SceneInfoPoints[infoPointOwnerId] = itemPoints.Union(itemInfoPoints);
            }
        }

        /// <summary>
        /// Skips null lists and null entries, destroys each stored connection, then clears the map.
        /// </summary>
        private void DestroyAllActiveInfoPoints()
        {
            foreach (var infoPoints in ActiveSceneInfoPoints.Values)
            {
                if (infoPoints == null) continue;

                foreach (var infoPoint in infoPoints)
                {
                    if (infoPoint == null) continue;
                    GameObject.Destroy(infoPoint);
                }
            }

            ActiveSceneInfoPoints.Clear();
        }

        /// <summary>
        /// Converts the world position into the owner's local space before dispatching. If the
        /// owner's game object isn't found, the position becomes Vector3.zero. MD is always 0, and
        /// the caller isn't awaited because the method is async void.
        /// </summary>
        public async void CreateInformationPoint(IItemViewModel viewModel, Vector3 worldPos)
        {
            Debug.Log($"Create : {viewModel} , {worldPos}");

            if (viewModel == null) return;

            var pointId = Guid.NewGuid().ToString();

            var localPos = await GetLocalPosFromViewModel(viewModel, worldPos);
            SendCreateCommand(pointId, viewModel.Item.ItemId, localPos, 0f);
        }

        private async Task<Vector3> GetLocalPosFromViewModel(IItemViewModel viewModel, Vector3 worldPos)
        {
            var parentGameObject = await GetGameObjectByViewModel(viewModel);
            if (parentGameObject == null) return Vector3.zero;

            return InformationPointBehaviour.GetLocalPosition(parentGameObject, worldPos);
        }

        /// <summary>
        /// The position is taken as already local, so no game object lookup happens. MD is passed
        /// through unchanged.
        /// </summary>
        public async void CreateInfoPointCustomId(ItemId ownerItemId, Vector3 localPos, float md)
        {
            Debug.Log($"Create as custom point : {ownerItemId} , {localPos}, {md}");

            if (ownerItemId == null) return;

            var pointId = Guid.NewGuid().ToString();
            SendCreateCommand(pointId, ownerItemId, localPos, md);
        }

        // send command after viewModel has been added to the scene
        // this is what actually creates the game object
        private async void SendCreateCommand(ItemId pointId, string ownerItemId, Vector3 localPos, float md)
        {
            // Always flags the command as user-generated and carries the owner id, local position
            // and MD unchanged.
            var createCommand = new InformationPointCreateCommandDto()
            {
                IsUserGenerated = true,
                Md = md,
                ItemId = pointId,
                OwnerItemId = ownerItemId,
                LocalPosition = localPos
            };

            // The command bus is resolved from ServiceContainer on every call.
            await ServiceContainer.Instance.GetService<ICommandBusWithSync>().DispatchAsync(createCommand);
        }

        /// <summary>
        /// Looks up the owner's game object first, which is null when no view model has that id.
        /// The map entry and the project add then run inside the thread helper's queued task, and
        /// the method awaits that task before returning the point.
        /// </summary>
        public async Task<InformationPoint> SpawnInformationPoint(ItemId pointId, string ownerItemId, Vector3 localPos, float md)
        {
            var viewModelGameObject = await GetGameObjectById(ownerItemId);
            var newPoint = new InformationPoint(pointId)
            {
                Category = UserGeneratedCategory
            };

            await m_threadHelper.QueueLightTask(async () =>
            {
                // store item id so that the viewmodel is added to the right owner
                string parentOwnerId = ownerItemId;
                // If the owner's game object exists, the owner id is taken from the view model
                // attached to it through IViewModelConnection. Otherwise the given id is kept, as
                // it is for custom points.
                if (viewModelGameObject == null)
                {
                    Debug.LogWarning(" null view model gameobject found for spawning point! -- is this a custom point? ");
                }
                else
                {
                    // if the viewmodel is not null -- get the parent id
                    parentOwnerId = ((IItemViewModel)viewModelGameObject.GetComponent<IViewModelConnection>().ViewModel).Item.ItemId;
                }

                // The entry is keyed by newPoint and later matched against the view model's Item.
                // For example, owner "W1", localPos (0,1,0) and md 12.5 are copied onto that view
                // model in OnUserGeneratedViewModelAdded.
                var initValues = new PointInitValues(parentOwnerId, localPos, md);

                // map point id with the position/parent values
                m_initValues.Add(newPoint, initValues);

                // viewmodel will call OnViewModelAdded eventually
                m_projectService.ProjectViewModel.Item.Add(newPoint);
            });

            // The returned point may not have a view model yet, because that arrives later through
            // ViewModelAdded.
            return newPoint;
        }

        /// <summary>
        /// Called when a view model is added to the project
        /// </summary>
        private async void OnViewModelAdded(object sender, ViewModelEventArgs e)
        {
            // Any view model other than an info point is ignored.
            var infoPointViewModel = e.ItemViewModel as InformationPointViewModel;
            if (infoPointViewModel == null) return;

            await Task.Delay(100); // let user generated flag be assigned
            var userGenerated = infoPointViewModel.IsUserGenerated;

            Debug.Log($"Added InfoPointViewModel: UserGenerated:{userGenerated} -- {e.ItemViewModel.Item.ItemId} -- {infoPointViewModel.OwnerItemId}");

            // Recorded before branching, so both repository and user-generated points can be found
            // by owner later.
            m_infoPointViewModels.Add(infoPointViewModel);

            if (!userGenerated)
            {
                await OnRepositoryAddedViewModel(infoPointViewModel);
            }
            else
            {
                OnUserGeneratedViewModelAdded(infoPointViewModel);
            }
        }

        /// <summary>
        /// Performs two separate checks. A point read from disk with a nonzero MD has a create
        /// command dispatched using its own id, owner, position and MD, while one with MD 0 does
        /// not. A spawned point gets its pending init values copied on, and the entry is then
        /// removed.
        /// </summary>
        private void OnUserGeneratedViewModelAdded(InformationPointViewModel infoPointViewModel)
        {
            if (m_sendCreateCommand.Contains(infoPointViewModel.Item))
            {
                if (infoPointViewModel.Md != 0)
                {
                    SendCreateCommand(infoPointViewModel.Item.ItemId, infoPointViewModel.OwnerItemId,
                        infoPointViewModel.LocalPosition, infoPointViewModel.Md);
                }
            }

            if (m_initValues.TryGetValue(infoPointViewModel.Item, out var initValues))
            {
                Debug.Log($" Found new inited point: {initValues.LocalPos} , {initValues.OwnerItemId} , {initValues.MD}");
                infoPointViewModel.LocalPosition = initValues.LocalPos;
                infoPointViewModel.Md = initValues.MD;
                infoPointViewModel.OwnerItemId = initValues.OwnerItemId;

                m_initValues.Remove(infoPointViewModel.Item);
            }
        }

        /// <summary>
        /// The point must have a parent item. If not, it logs and returns, so the event is not
        /// raised and no owner is set.
        /// </summary>
        private async Task OnRepositoryAddedViewModel(InformationPointViewModel infoPointViewModel)
        {
            var scalingService = ServiceContainer.Instance.GetService<IScalingService>();
            var parentItem = infoPointViewModel.Item.Parent;

            if (parentItem == null)
            {
                Debug.LogError(" No parent on Info point from repo.");
                return;
            }

            // this event must be fired BEFORE
            OnInfoPointViewModelAdded?.Invoke(infoPointViewModel);

            // If the parent view model is missing, LocalPosition is left untouched, but the owner
            // id is still set below.
            var parentItemViewModel = GetViewModelById(parentItem.ItemId);
            if (parentItemViewModel != null)
            {
                // A nonzero MD copies Location as the local position. MD 0 converts Item.Location
                // through the scaling service instead.
                if (infoPointViewModel.Md != 0)
                {
                    infoPointViewModel.LocalPosition =
                        infoPointViewModel.Location;

                }
                else
                {
                    infoPointViewModel.LocalPosition = scalingService.GetLocation(infoPointViewModel.Item.Location);

                    Debug.Log($"pos surface?: {infoPointViewModel.Name} - {infoPointViewModel.Location} - parent:{parentItemViewModel.Location}");
                }
            }

            Debug.Log($"pos: {infoPointViewModel.Name} - {infoPointViewModel.LocalPosition}");

            // set owner item id: tie info point to owner
            infoPointViewModel.OwnerItemId = parentItem.ItemId;
        }

        /// <summary>
        /// Returns null if the view model is null or the game object lacks an
        /// InformationPointViewModelConnection. Otherwise it renames, raises the event, records the
        /// point, and parents it under the owner if the owner is already in the scene.
        /// OnItemViewModelConnectionCreated covers the opposite order, where the owner appears
        /// after the point.
        /// </summary>
        public async Task<InformationPointViewModelConnection> OnInfoPointGameObjectAdded(InformationPointViewModel viewModel, GameObject connectionObject)
        {
            Debug.Log("info point gameobject added: " + viewModel?.OwnerItemId);

            if (viewModel == null)
            {
                Debug.LogError(" Null connection! ");
                return null;
            }

            var infoPointConnection = connectionObject.GetComponent<InformationPointViewModelConnection>();
            if (infoPointConnection == null)
            {
                Debug.LogError(" Null connection component! ");
                return null;
            }

            // The name comes from GetName, e.g. "InfoPoint: OwnerId:[A] - PointId:[B] - MD:[3]".
            connectionObject.name = GetName(viewModel);

            // this event must be fired AFTER
            OnViewModelGameObjectAdded?.Invoke(viewModel);

            // Lists the point under its owner, so an owner that appears later can reparent it.
            AddActiveInfoPointViewModels(viewModel.OwnerItemId, new[] { viewModel });
            var viewModelConnections = new[] { infoPointConnection };
            // A repeat add for the same view model merges connections with Union instead of
            // replacing them.
            if (!ActiveSceneInfoPoints.ContainsKey(viewModel))
            {
                ActiveSceneInfoPoints.Add(viewModel, viewModelConnections);
            }
            else
            {
                var itemPoints = ActiveSceneInfoPoints[viewModel];
                ActiveSceneInfoPoints[viewModel] = itemPoints.Union(viewModelConnections);
            }

            // temp fix: if the owner has been loaded first: we parent the info point manually:
            var connectionService = ServiceContainer.Instance.GetService<IGameObjectConnectionService>();

            if (connectionService.TryGetGameObjects(viewModel.OwnerItemId, out IEnumerable<GameObject> objects))
            {
                // Only the first non-null game object registered for the owner is used as the
                // parent.
                var ownerConnection = objects.FirstOrDefault(x => x != null);
                if (ownerConnection != null)
                {
                    infoPointConnection.Behaviour.SetParent(ownerConnection, true);
                }
            }

            return infoPointConnection;
        }

        public string GetName(InformationPointViewModel viewModel)
        {
            // Uses the item's MD rather than the view model's Md.
            return $"InfoPoint: OwnerId:[{viewModel.OwnerItemId}] - PointId:[{viewModel.Item.ItemId}] - MD:[{viewModel.Item.MD}]";
        }

        /// <summary>
        /// Returns if no info points are registered under this item's id. Otherwise every non-null
        /// connection of those points is reparented under the given game object. Points without a
        /// connection yet are parented later in OnInfoPointGameObjectAdded.
        /// </summary>
        public void OnItemViewModelConnectionCreated(IItemViewModel viewModel, GameObject gameObject)
        {
            if (!SceneInfoPoints.TryGetValue(viewModel.Item.ItemId, out var InfoViewModels))
            {
                return;
            }

            foreach (var infoVM in InfoViewModels)
            {
                if (ActiveSceneInfoPoints.TryGetValue(infoVM, out var connections))
                {
                    foreach (var conn in connections)
                    {
                        if (conn == null) continue;
                        conn.Behaviour.SetParent(gameObject, true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the project has no view model with that id.
        /// </summary>
        public async Task<GameObject> GetGameObjectById(string ownerItemId)
        {
            var viewModel = GetViewModelById(ownerItemId);
            if (viewModel == null) return null;
            return await GetGameObjectByViewModel(viewModel);
        }

        public async Task<GameObject> GetGameObjectByViewModel(IItemViewModel itemViewModel)
        {
            return await m_projectService.GameObjectLookUp.GetGameObjectWithViewModelAsync(itemViewModel);
        }

        public IItemViewModel GetViewModelById(string ownerItemId)
        {
            return m_projectService.ProjectViewModel.GetViewModel(ownerItemId);
        }

        /// <summary>
        /// Returns null when the transform has no IViewModelConnection or its view model isn't an
        /// IItemViewModel.
        /// </summary>
        public static IItemViewModel GetViewModelFromTransform(Transform transform)
        {
            var connection = transform.GetComponent<IViewModelConnection>();
            if (connection == null) return null;
            return connection.ViewModel as IItemViewModel;
        }

        // debug helper function
        private void Log(string msg)
        {
            Debug.Log("[INFOPOINTSERVICE] " + msg);
        }

        /// <summary>
        /// Removes each active point's item from the project, destroys its connections, then clears
        /// ActiveSceneInfoPoints. SceneInfoPoints and m_infoPointViewModels are left as they are.
        /// </summary>
        public void RemoveAll()
        {
            foreach (var infoPoints in ActiveSceneInfoPoints)
            {
                m_projectService.ProjectViewModel.Item.Remove(infoPoints.Key.Item);
                foreach (var connections in infoPoints.Value)
                {
                    GameObject.Destroy(connections);
                }
            }

            ActiveSceneInfoPoints.Clear();
        }

        /// <summary>
        /// Only removes the item from the project. The local maps and the connection object are not
        /// touched here.
        /// </summary>
        public void Remove(InformationPointViewModelConnection infoPointViewModelConnection)
        {
            m_projectService.ProjectViewModel.Item.Remove(infoPointViewModelConnection.ViewModel.Item);
        }

        /// <summary>
        /// Shows panel for the users to add files to the info point
        /// </summary>
        public void OpenMRTKAddTimelineItemPanel(InformationPointPanelMRTK infoPointPanelMRTK)
        {
            // The prefab is instantiated once and the same panel is reused on later calls.
            if (AddTimelineFilesPanel == null)
            {
                AddTimelineFilesPanel = GameObject.Instantiate(ServiceContainer.Instance.GetService<AssetReferencesScriptable>().InformationPointTimelinePrefab);
            }

            var script = AddTimelineFilesPanel.GetComponent<InformationPointTimelineFilesPanel>();
            // Places the panel 0.2 units from the info-point panel toward the camera. For example,
            // a panel at (0,0,2) with camera forward (0,0,1) ends up at (0,0,1.8).
            script.transform.position = infoPointPanelMRTK.transform.position - Camera.main.transform.forward * 0.2f;
            // Targets the connection component on the info-point behaviour's game object before
            // opening.
            script.Target = infoPointPanelMRTK.infoPointBehaviour.GetComponent<InformationPointViewModelConnection>();
            script.Open();
        }
    }

}
