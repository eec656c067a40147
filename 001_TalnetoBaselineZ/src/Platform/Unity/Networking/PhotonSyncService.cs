/*
 * Keeps a registry from unique string ids to networked Photon objects and coordinates their
 * spawning and removal across clients. Only the master client instantiates room objects. Other
 * clients send an RPC to the master and then poll the shared dictionary until the id shows up.
 * Removal runs as a buffered RPC on every client, and on the master it takes ownership before
 * calling PhotonNetwork.Destroy. The registry is static and is cleared when the lobby reports
 * leaving the room.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.ARRooms.Room;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Photon;
using Talneto.BaselineZ.Platform.Unity.Photon.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Photon.Pun;
using UnityEngine;
using Zenject;
using Vector3 = UnityEngine.Vector3;

namespace Talneto.BaselineZ.Platform.Unity.Networking
{
    public class PhotonSyncService : MonoBehaviour, IPunObservable
    {
        /// <summary>
        /// Prefab spawn arguments that cross an RPC as a plain object array. ToObject and
        /// FromObject must agree on the order: prefab, position, rotation, group, data.
        /// </summary>
        public class PhotonPrefabArgs
        {
            public string Prefab;
            public Vector3 Pos = default; 
            public Quaternion Rot = default; 
            public byte Group = default; 
            public object[] Data = default;
            
            public PhotonPrefabArgs(string prefab, Vector3 pos = default, Quaternion rot = default, byte group = default, object[] data = default)
            {
                Prefab = prefab;
                Pos = pos;
                Rot = rot;
                Group = group;
                Data = data;
            }

            public static PhotonPrefabArgs FromObject(object[] prefabArgs)
            {
                return new PhotonPrefabArgs(
                    (string)prefabArgs[0],
                    (Vector3)prefabArgs[1],
                    (Quaternion)prefabArgs[2],
                    (byte)prefabArgs[3],
                    (object[])prefabArgs[4]
                );
            }
            
            public object[] ToObject()
            {
                return new object[] {
                    Prefab,
                    Pos,
                    Rot,
                    Group,
                    Data
                };
            }
            
        }
        
        /// <summary>
        /// Static, so every instance shares it. Entries can point at objects Unity has already
        /// destroyed, which compare equal to null. That is why callers check the value as well as
        /// the key.
        /// </summary>
        private static Dictionary<string,GameObject> SyncedTransforms = new Dictionary<string, GameObject>();

        private PhotonView m_photonView;
        private INetworkLobbyCallbacks m_lobbyCallbacks;
        
        private SceneContext m_projectSceneContext;

        public Transform SyncTransformCollection { get; private set; }
        
        public void OnLeaveRoom()
        {
            DebugTools.Log("[PHOTONSYNC] Cleared synced transforms", StackTraceUtility.ExtractPlaceOfCall());
            SyncedTransforms.Clear();
        }
        
        /// <summary>
        /// Passing true includes inactive children, so disabled synced transforms are switched too.
        /// </summary>
        public void SetSync(bool enabled)
        {
            var synchedTransforms = SyncTransformCollection.GetComponentsInChildren<PhotonSyncTransform>(true);
            foreach (var component in synchedTransforms)
            {
                component.SetSync(enabled);
            }
        }

        public void Awake()
        {
            m_photonView = GetComponent<PhotonView>();
            // A fixed view id means every client addresses the same PhotonView when sending this
            // service's RPCs.
            m_photonView.ViewID = 1;
            
            SetUpHierarchy();
        }

        /// <summary>
        /// The container sits at the origin with identity rotation and unit scale, so children keep
        /// world poses equal to their local poses.
        /// </summary>
        private void SetUpHierarchy()
        {
            var go = new GameObject("NetworkTransforms");
            SyncTransformCollection = go.transform;
            go.transform.position = Vector3.zero;
            go.transform.rotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Does nothing when the local object is missing. Otherwise it unregisters the remote sync
        /// object under the id and destroys the local object.
        /// </summary>
        private void DestroyAndRemove(PhotonLocalTransform local, string id)
        {
            DebugTools.Log("[PHOTONSYNC] Destroy and remove: Found object - [" + (local != null) + "] [" + local?.UniqueID + "_" + local?.name +"] ID:" + id, StackTraceUtility.ExtractPlaceOfCall());
            if (local != null)
            {
                Remove(local?.Remote?.GetComponent<PhotonSyncTransform>(), id); 
                Destroy(local?.gameObject);
            }
        }  
        
        /// <summary>
        /// When not connected, only the local object is destroyed. When connected, the RPC is
        /// buffered through the server, so every client, including this one and any that join
        /// later, runs the removal.
        /// </summary>
        public void RemoveForAll(PhotonLocalTransform local)
        {
            if (local == null)
            {
                return;
            }
            
            DebugTools.Log("[PHOTONSYNC] Remove for all " + local?.UniqueID, StackTraceUtility.ExtractPlaceOfCall());
            var lobby = SceneReferences.Instance.PhotonLobby;
            if (!lobby.IsConnected)
            {
                Destroy(local.gameObject);
                return;
            }
            
            m_photonView.RPC( "RPC_DestroyAndRemove", RpcTarget.AllBufferedViaServer, local.UniqueID );
        }      
        
        [PunRPC]
        public void RPC_DestroyAndRemove(string localID)
        {
            // Ids are normalised by turning commas into dots, the same way SpawnSyncTransform
            // does, so lookups match registered keys.
            localID = localID.Replace(',','.');
            DebugTools.Log("[PHOTONSYNC] Remove: " + localID, StackTraceUtility.ExtractPlaceOfCall());
            // A missing or destroyed entry is only logged. The code then continues with a null
            // component, which makes Remove drop the id and log an error.
            if (!TryGet(localID, out GameObject syncObject))
            {
                DebugTools.LogError("[PHOTONSYNC] Got request to remove, but did not find " + localID, StackTraceUtility.ExtractPlaceOfCall());
            }
            else if(syncObject == null)
            {
                DebugTools.Log("[PHOTONSYNC] Network object already removed. Removing ID only.", StackTraceUtility.ExtractPlaceOfCall());
            }

            var ps = syncObject?.GetComponent<PhotonSyncTransform>();
            
            // A sync object without a local transform is only unregistered. When one exists, the
            // local object is destroyed as well.
            if (ps?.LocalTransform == null) 
            {
                Remove(ps, localID);
                return;
            }
            
            DestroyAndRemove(ps?.LocalPhoton, localID);
        }

        /// <summary>
        /// The id is removed from the registry first. The mapper id and object comparisons that
        /// follow only produce log output. Only the master client destroys the network object.
        /// </summary>
        private async void Remove(PhotonSyncTransform photonSyncTransform, string localID)
        {
            SyncedTransforms.Remove(localID);
            
            if (photonSyncTransform == null)
            {
                DebugTools.LogError("[PHOTONSYNC] cannot remove null!!", StackTraceUtility.ExtractPlaceOfCall());
                return;
            }

            var idMapper = photonSyncTransform.GetComponent<PhotonIdMapper>();
            var _id = idMapper.LocalObjectId;
            
            bool idMatches = _id == localID;

            GameObject syncedTransform;
            if (!SyncedTransforms.TryGetValue(_id, out syncedTransform))
            {
                DebugTools.LogWarning("[PHOTONSYNC] No ID found for syncTransform", StackTraceUtility.ExtractPlaceOfCall());
            }
            
            bool idGameObjectMatches = (photonSyncTransform.gameObject == syncedTransform);

            if (idGameObjectMatches && idMatches)
            {
                DebugTools.Log("[PHOTONSYNC] Matching gameobject with id found for removal " + _id, StackTraceUtility.ExtractPlaceOfCall());
            }

            if (!idGameObjectMatches)
            {
                DebugTools.Log($"[PHOTONSYNC] No matching [gameobject] was found for ID:{_id} GameObject:[{photonSyncTransform}] -- Found:[{syncedTransform}]", StackTraceUtility.ExtractPlaceOfCall());
            }

            if (!idMatches)
            {
                DebugTools.Log($"[PHOTONSYNC] No matching [id] was found for ID:{_id} GameObject:{photonSyncTransform}", StackTraceUtility.ExtractPlaceOfCall());
            }

            
            var view = photonSyncTransform.GetComponent<PhotonView>();
            
            if (PhotonNetwork.IsMasterClient)
            {
                DebugTools.Log("[PHOTONSYNC] Remove object master client ownership request sent: " + _id, StackTraceUtility.ExtractPlaceOfCall());
                
                // The object is marked as destroyed on purpose and the method polls every 50 ms
                // until ownership arrives, because PhotonNetwork.Destroy is called only once this
                // client owns the view.
                view.RequestOwnership();
                photonSyncTransform.SetDestroyedWithIntent();
                
                while (!view.IsMine)
                {
                    await Task.Delay(50);
                }
            
                DebugTools.Log("[PHOTONSYNC] Remove ownership request complete: " + _id, StackTraceUtility.ExtractPlaceOfCall());
                PhotonNetwork.Destroy(photonSyncTransform.gameObject);
            }
        }

        public void Start()
        {
            // Taken in Start rather than Awake, so the listener is attached once the scene
            // references are available.
            m_lobbyCallbacks = SceneReferences.Instance.PhotonLobby;
            AddListeners();
        }

        private void OnDestroy()
        {
            RemoveListeners();
        }

        public void AddListeners()
        {
            m_lobbyCallbacks.OnLeaveRoom += OnLeaveRoom;
        }
        
        public void RemoveListeners()
        {
            m_lobbyCallbacks.OnLeaveRoom -= OnLeaveRoom;
        }

        public bool ExistsAndIsAlive(string id, out GameObject registeredObject)
        {
            // The null check relies on Unity's destroyed-object equality, so a registered but
            // destroyed object returns false.
            if (TryGet(id, out registeredObject) && registeredObject != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The master spawns directly. Any other client sends the id to all other clients, and each
        /// of them runs the spawn RPC.
        /// </summary>
        public void SpawnSyncTransform(string id)
        {
            id = id.Replace(',', '.');
            
            if (!PhotonNetwork.IsMasterClient)
            {
                m_photonView.RPC( "RPC_SpawnSyncTransform", RpcTarget.Others, id );
                return;
            }

            RPC_SpawnSyncTransform(id);

        }

        [PunRPC]
        public async void RPC_SpawnSyncTransform(string id)
        {
            await SpawnNetworkedTransform(id);
        }

        /// <summary>
        /// Spawns the fixed remote window prefab at the default pose, through the sync service held
        /// by the current PhotonRoom.
        /// </summary>
        private async Task SpawnNetworkedTransform(string uniqueID)
        {
            var prefabArgs = new PhotonPrefabArgs("Photon/Prefabs/RemoteWindow");
            await PhotonRoom.room.PhotonSyncService.SpawnAndRegister(prefabArgs, uniqueID, null);
        }
        
        /// <summary>
        /// A non-master client asks the master to spawn and then polls every 100 ms until the id is
        /// registered locally, for example by AddSyncId. It then invokes OnSpawned with the
        /// registered object and returns true.
        /// </summary>
        public async Task<bool> SpawnAndRegister(PhotonPrefabArgs prefabArgs, string id, Action<GameObject> OnSpawned)
        {
            DebugTools.Log("start spawn network object: " + id, StackTraceUtility.ExtractPlaceOfCall());
            if (PhotonNetwork.IsMasterClient)
            {
                return await SpawnAndRegisterInternal(prefabArgs, id, OnSpawned);
            }

            m_photonView.RPC("RPC_SpawnAndRegister", RpcTarget.MasterClient, prefabArgs.ToObject(), id);
            while (!SyncedTransforms.ContainsKey(id))
            {
                await Task.Delay(100);
            } 
            DebugTools.Log("[PHOTONSYNC] Successfully found RPC created gameobject!", StackTraceUtility.ExtractPlaceOfCall());
            OnSpawned?.Invoke(SyncedTransforms[id]);
            return true;
        }
        
        [PunRPC]
        public void RPC_SpawnAndRegister(object[] prefabArgs, string id)
        {
            if (!PhotonNetwork.IsMasterClient)
            {
                DebugTools.LogError("[PHOTONSYNC] RPC spawn and register sent to other than master client! ", StackTraceUtility.ExtractPlaceOfCall());
                return;
            }
            
            // The task is not awaited. An RPC handler returns void, so spawning finishes in the
            // background.
            SpawnAndRegisterInternal(PhotonPrefabArgs.FromObject(prefabArgs), id, null);
        }

        /// <summary>
        /// An id that is already registered is re-initialised, passed to OnSpawned and reported as
        /// false. Otherwise the master instantiates the room object, waits in 50 ms steps for its
        /// PhotonView, and returns false if the object is destroyed while waiting.
        /// </summary>
        public async Task<bool> SpawnAndRegisterInternal(PhotonPrefabArgs prefabArgs, string id, Action<GameObject> OnSpawned)
        {
            GameObject SyncedGameObject = null;

            if (TryGet(id, out SyncedGameObject))
            {
                if (SyncedGameObject == null)
                {
                    DebugTools.LogWarning("[PHOTONSYNC] Object was already synced but deleted.", StackTraceUtility.ExtractPlaceOfCall());
                }
                InitSyncedId(id, SyncedGameObject);
                DebugTools.LogWarning("[PHOTONSYNC] Id " + id + " was registered, init called to ensure sync.", StackTraceUtility.ExtractPlaceOfCall());
                OnSpawned?.Invoke(SyncedGameObject);
                return false;
            }
            
            if (!PhotonNetwork.IsMasterClient)
            {
                DebugTools.LogError("[PHOTONSYNC] Cannot spawn items if not master client.", StackTraceUtility.ExtractPlaceOfCall());
                return false;
            }
            
            SyncedGameObject = PhotonNetwork.InstantiateRoomObject(prefabArgs.Prefab, prefabArgs.Pos, prefabArgs.Rot, prefabArgs.Group, prefabArgs.Data);
            var view = SyncedGameObject?.GetComponent<PhotonView>();
            
            while (view == null)
            {
                await Task.Delay(50);
                if (SyncedGameObject == null) //Shows that has already destroyed after spawning
                {
                    DebugTools.LogError("[PHOTONSYNC] Already destroyed the spawned object...", StackTraceUtility.ExtractPlaceOfCall());
                    return false;
                }
                view = SyncedGameObject.GetComponent<PhotonView>();
            }

            if (view != null)
            {
                DebugTools.Log("[PHOTONSYNC] View found.", StackTraceUtility.ExtractPlaceOfCall());
            }

            OnSpawned?.Invoke(SyncedGameObject);
            
            // A second room object carries the new view's ViewID and the unique id as
            // instantiation data. The spawned object itself is not added to the registry here.
            PhotonNetwork.InstantiateRoomObject("Photon/Prefabs/SyncObject", Vector3.zero, Quaternion.identity, 0, new object[] {view.ViewID, id });
            return true;
        }

        [Obsolete("Add the Zen Auto Injecter script on the GameObject instead")]
        public void InjectProjectContext(GameObject netObject)
        {
            if (m_projectSceneContext == null)
            {
                m_projectSceneContext = FindFirstObjectByType<ProjectInstaller>().GetComponent<SceneContext>();
            }
            DebugTools.LogWarning("inject net obj: " + netObject.name, StackTraceUtility.ExtractPlaceOfCall());
            m_projectSceneContext.Container.InjectGameObject(netObject);
        }
        
        /// <summary>
        /// Registers the view's GameObject under the local id and tags it through InitSyncedId.
        /// </summary>
        public void AddSyncId(PhotonView view, string id)
        {
            DebugTools.LogWarning($"[PHOTONSYNC] AddSyncId pv:{view.ViewID} local:{id}", StackTraceUtility.ExtractPlaceOfCall());
            InitSyncedId(id, view.gameObject);
        }
        
        /// <summary>
        /// Initializes gameObjects with correct sync id's. 
        /// </summary> 
        private void InitSyncedId(string id, GameObject syncObject)
        {
            // The entry is written before the null check. A destroyed object is therefore added
            // and then removed again, which leaves the id unregistered.
            if (SyncedTransforms.ContainsKey(id))
            {
                SyncedTransforms[id] = syncObject;
            }
            else
            {
                SyncedTransforms.Add(id, syncObject.gameObject);
            }
            
            if (syncObject == null)
            {
                SyncedTransforms.Remove(id);
                DebugTools.LogError("[PHOTONSYNC] Cannot init a destroyed gameobject.", StackTraceUtility.ExtractPlaceOfCall());
                return;
            }
            var mapper = syncObject.GetComponent<PhotonIdMapper>();
            if (mapper == null)
            {
                // A PhotonIdMapper is added on demand, so any registered object ends up carrying
                // its id.
                mapper = syncObject.AddComponent<PhotonIdMapper>();
            }
            mapper.Init(id);

        }

        public bool TryGet(string id, out GameObject SyncedGameObject)
        {
            SyncedGameObject = null;

            // A null key would make the dictionary throw, so a null id is reported as not found.
            if (id == null)
            {
                return false;
            }

            return SyncedTransforms.TryGetValue(id, out SyncedGameObject);
        }

        /// <summary>
        /// Sends and reads nothing per stream. The interface is implemented but carries no state.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
        }

        /// <summary>
        /// Unlike InitSyncedId, Add throws when the id is already registered and does not attach a
        /// mapper.
        /// </summary>
        public void AddToDictionary(string ID, GameObject gameObject)
        {
            SyncedTransforms.Add(ID, gameObject);
        }
        
    }
    
}
