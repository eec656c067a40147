/*
 * Shows or hides the local player's own body and hand meshes, following the hands setting of the
 * collaboration service. Zenject injects the service through Construct before Initialize runs.
 * Initialize subscribes to later changes and applies the current value at once. OnDestroy
 * unsubscribes.
 */
using Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar;
using Talneto.BaselineZ.Platform.Unity.Body;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Networking.Body
{
    public class OwnAvatarControl : MonoBehaviour, Zenject.IInitializable
    {
        public SkinnedMeshRenderer Body;
        public SkinnedMeshRenderer Hands;
        
        private ICollaborationService m_collabService;
        private bool m_isInit;

        [Inject]
        public void Construct(ICollaborationService collabService)
        {
            m_collabService = collabService;
        }

        public void OnDestroy()
        {
            if (m_collabService != null)
            {
                m_collabService.OnHandsEnabled -= Service_OnHandsEnabled;
            }
        }
        [Inject]
        public void Initialize() 
        {
            // Initialize can be reached both as a Zenject initializable and through the Inject
            // attribute, so this flag keeps the handler from being subscribed twice.
            if(m_isInit)
            {
                return;
            } 
            m_isInit = true;

            m_collabService.OnHandsEnabled += Service_OnHandsEnabled;
            ShowHands(m_collabService.HandsEnabled);
        }

        private void Service_OnHandsEnabled(object sender, bool enabled)
        {
            ShowHands(enabled);
        }

        public void ShowHands(bool show)
        {
            // Both renderers follow the one hands flag, so the body mesh is hidden whenever hands
            // are.
            Body.enabled = show;
            Hands.enabled = show;
        }
    }
}
