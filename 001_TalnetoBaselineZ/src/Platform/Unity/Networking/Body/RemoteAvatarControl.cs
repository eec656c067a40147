/*
 * Shows or hides parts of a remote participant's avatar to match the body and face visibility
 * settings of the collaboration service. Zenject supplies the service through Construct.
 * Initialize subscribes to both change events and applies the current values, and OnDestroy
 * unsubscribes. Each show method toggles the matching AvatarReferences objects.
 */
using Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar;
using Talneto.BaselineZ.Platform.Unity.Body;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Networking.Body
{
    public class RemoteAvatarControl : MonoBehaviour, Zenject.IInitializable
    {
        public AvatarReferences AvatarReferences;

        private ICollaborationService m_collabService;
        /// <summary>
        /// While this is set, both show methods return early. Changes made during that time are
        /// dropped and not applied later.
        /// </summary>
        bool m_avatarLoading;
        [Inject]
        public void Construct(ICollaborationService collabService)
        {
            m_collabService = collabService;
        }

        public void Initialize()
        {
            m_collabService.OnBodyEnabled += Service_OnBodyEnabled;
            m_collabService.OnFacesEnabled += Service_OnFacesEnabled;
            ShowBody(m_collabService.BodyEnabled);
            ShowFaces(m_collabService.FacesEnabled);
        }

        public void OnDestroy()
        {
            if (m_collabService != null)
            {
                m_collabService.OnBodyEnabled -= Service_OnBodyEnabled;
                m_collabService.OnFacesEnabled -= Service_OnFacesEnabled;
            }
        }

        private void Service_OnBodyEnabled(object sender, bool enabled)
        {
            ShowBody(enabled);
        }

        private void Service_OnFacesEnabled(object sender, bool enabled)
        {
            ShowFaces(enabled);
        }

        public void ShowBody(bool show)
        {
            if (m_avatarLoading)
            {
                return;
            }
            // Body, neck and hands are switched together, so there is no separate toggle for any
            // one of them.
            AvatarReferences.Body.SetActive(show);
            AvatarReferences.Neck.SetActive(show);
            AvatarReferences.Hands.SetActive(show);
        }

        public void ShowFaces(bool show)
        {
            if (m_avatarLoading)
            {
                return;
            }
            AvatarReferences.PlaceholderHead.SetActive(show);
            // The internal head is optional, so a missing one is skipped while the placeholder
            // head is still toggled.
            AvatarReferences.InternalHead?.SetActive(show);
        }
    }
}
