/*
 * Acts as a hub between UI panels and the aura that carries them: panels call in, and the service
 * re-raises each request as an event for subscribers to act on, holding no UI itself. It also
 * keeps a height offset, seeded from settings in VR and recomputed from the placement
 * configuration each time the room is placed, and broadcasts every change. Panels registered
 * through SetAuraConnection are remembered so that unloading the room scene can destroy the ones
 * not flagged to survive. It subscribes to the static scene-unloaded event and the room-placed
 * event at construction, and Dispose must run to remove both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using UnityEngine;
using UnityEngine.SceneManagement;
using Talneto.BaselineZ.Platform.Platform.Unity.Settings;

namespace Talneto.BaselineZHead.Systems.UIAura.Scripts.Services
{
    public class UIAuraService : IUIAuraService, IDisposable
    {
        private IPlacementSettings m_placementSettings;
        private ApplicationType m_applicationType;
        private IPlacementService m_placementService;
        
        public event Action<UIAuraMenuConnection> UIConnectionRequest;
        public event Action<UIAuraMenuConnection> AuraConnectionRequest;
        public event Action<Transform, Transform> TargetedUIConnectionRequest;
        public event Action<bool> UIAuraToggleRequest;
        public event Action<float> UIAuraHeightOffsetChanged;
        public float Offset { get; set; }

        /// <summary>
        /// Filled only by SetAuraConnection; ConnectUI calls do not add here, so only connections
        /// registered that way are cleaned up on scene unload. Nothing here prevents the same
        /// connection from being added twice.
        /// </summary>
        private List<UIAuraMenuConnection> m_connectedMenus = new List<UIAuraMenuConnection>();
        
        public UIAuraService(IPlacementSettings placementSettings, IPlacementService placementService, Talneto.BaselineZ.Platform.Platform.Unity.Settings.UIAuraSettings uiAuraSettings, ApplicationType applicationType)
        {
            m_placementSettings = placementSettings;
            m_applicationType = applicationType;
            m_placementService = placementService;
            // Unsubscribed in Dispose, so the static scene event does not keep this service alive.
            SceneManager.sceneUnloaded += OnSceneUnloaded;

            // Outside VR, Offset stays at 0 until the first room placement sets it.
            if (m_applicationType == ApplicationType.VR)
                Offset = uiAuraSettings.Offset;
    
            m_placementService.OnRoomPlaced += OnRoomPlacementChanged;
        }

        private void OnSceneUnloaded(Scene unloadedScene)
        {
            // Matches are gathered into a separate list first, since removing from
            // m_connectedMenus while the Where query is enumerating it would throw.
            List<UIAuraMenuConnection> menusToRemove = new List<UIAuraMenuConnection>();
            if (unloadedScene.name == ApplicationConstants.RoomScene)
            {
                foreach (var autoRemovableMenu in m_connectedMenus.Where(connection => !connection.DontDestroyOnLeaveScene))
                {
                    // Unity's overloaded null check also skips connections whose objects were
                    // already destroyed.
                    if (autoRemovableMenu != null)
                    {
                        menusToRemove.Add(autoRemovableMenu);
                        UnityEngine.Object.Destroy(autoRemovableMenu.gameObject);
                    }
                }
            
                m_connectedMenus.RemoveAll(menu => menusToRemove.Contains(menu));
                menusToRemove.Clear();
            }
        }
        
        public void ConnectUI(UIAuraMenuConnection connection)
        {
            UIConnectionRequest?.Invoke(connection);
        }

        public void SetAuraConnection(UIAuraMenuConnection connection)
        {
            m_connectedMenus.Add(connection);
            AuraConnectionRequest?.Invoke(connection);
        }

        public void ConnectUI(Transform transform, Transform targetTransform)
        {
            TargetedUIConnectionRequest?.Invoke(transform, targetTransform);
        }

        public void ToggleUIAura(bool toggle)
        {
            UIAuraToggleRequest?.Invoke(toggle);
        }

        private void OnRoomPlacementChanged()
        {
            var currentPlacement = m_placementSettings.GetPlacementConfiguration();  
            
            // MR reads the editor AR position, VR reads the live position from the placement
            // service, and Oculus, WebGL and ReadOnly all share the Oculus position; any other
            // type gets 0. Example: VR with the placement service at y 0.9 makes Offset 0.9.
            float heightOffset = m_applicationType switch
            {
                ApplicationType.MR => currentPlacement.Space3DPosition_EditorAR.y, 
                ApplicationType.VR => m_placementService.Position.y,
                ApplicationType.Oculus => currentPlacement.Space3DPosition_Oculus.y,
                ApplicationType.WebGL => currentPlacement.Space3DPosition_Oculus.y,
                ApplicationType.ReadOnly => currentPlacement.Space3DPosition_Oculus.y,
                _ => 0
            };

            Offset = heightOffset;
            UIAuraHeightOffsetChanged?.Invoke(Offset);
        }

        public void Dispose()
        {
            m_placementService.OnRoomPlaced -= OnRoomPlacementChanged;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }
    }
}
