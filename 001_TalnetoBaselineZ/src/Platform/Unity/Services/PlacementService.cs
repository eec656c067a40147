/*
 * Runs a room-placement flow using events and an IsPlacing flag, and snaps scene objects, looked
 * up by name, into a pose. TriggerFirstPlacement and TriggerRepositionRoom set IsPlacing and raise
 * their events. Callers set Position and Rotation before calling AnchorSpace3D. AnchorSpace3D
 * resets SharedViewer and SharedProject, moves Space3D to that pose, clears IsPlacing and raises
 * OnRoomPlaced. The reset methods restore all or part of the transform of the project collection
 * held by the injected project service.
 */
using System;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    public class PlacementService : IPlacementService
    {
        public event Action OnStartFirstPlacement;
        public event Action OnPlacementRequested;
        public event Action OnRoomPlaced;
        public event Action OnRepositionRoom;

        public void TriggerFirstPlacement()
        {
            IsPlacing = true;
            OnStartFirstPlacement?.Invoke();
        }

        public void TriggerRepositionRoom()
        {
            IsPlacing = true;
            OnRepositionRoom?.Invoke();
        }

        /// <summary>
        /// Unlike the other two triggers, this one raises its event without changing IsPlacing.
        /// </summary>
        public void TriggerPlacementRequest()
        {
            OnPlacementRequested?.Invoke();
        }

        public Vector3 Position { get; set; }
        public Quaternion Rotation { get; set; }

        /// <summary>
        /// Set to true by both trigger methods. It becomes false only when DoAnchorSpace3D reaches
        /// its last step.
        /// </summary>
        public bool IsPlacing { get; private set; }

        private IProjectService m_projectService;

        public PlacementService(IProjectService projectService)
        {
            m_projectService = projectService;
        }

        public void AnchorSpace3D()
        {
            DoAnchorSpace3D();
        }

        public void ResetProjectCollection()
        {
            DoResetProjectCollection();
        }

        public void ResetProjectCollectionLocation()
        {
            DoResetProjectCollectionLocation();
        }
        public void ResetProjectCollectionVerticalScale()
        {
            DoResetProjectCollectionVerticalScale();
        }

        public void ResetProjectCollectionRPS() {
            DoResetProjectCollectionRPS();
        }


        /// <summary>
        /// Each lookup that fails returns early. If SharedViewer or SharedProject is missing,
        /// Space3D is not moved, IsPlacing stays true and OnRoomPlaced is not raised.
        /// </summary>
        private void DoAnchorSpace3D()
        {
            var sharedViewer = GameObject.Find("SharedViewer");
            if (sharedViewer == null) return;
            sharedViewer.transform.position = Vector3.zero;
            sharedViewer.transform.rotation = Quaternion.identity;
            sharedViewer.transform.localScale = Vector3.one;

            var sharedSpace = GameObject.Find("SharedProject");
            if (sharedSpace == null) return;
            sharedSpace.transform.localPosition = Vector3.zero;
            sharedSpace.transform.localRotation = Quaternion.identity;
            sharedSpace.transform.localScale = Vector3.one;

            var space3d = GameObject.Find("Space3D");
            if (space3d == null) return;
            // Space3D gets the stored world pose with unit scale.
            space3d.transform.position = Position;
            space3d.transform.rotation = Rotation;
            space3d.transform.localScale = Vector3.one;

            IsPlacing = false;
            OnRoomPlaced?.Invoke();
        }

        //Shared projects use SharedProject instead of Space3D
        public GameObject GetSharedSpace()
        {
            // Returns null whenever SharedViewer is absent, even if SharedProject exists.
            var sharedViewer = GameObject.Find("SharedViewer");
            if (sharedViewer == null) return null;
            var sharedSpace = GameObject.Find("SharedProject");
            
            return sharedSpace == null ? null : sharedSpace;
        }


        private void DoResetProjectCollection()
        {
            var collection = m_projectService.ProjectCollection;
            collection?.ResetToDefaults(worldPosition: true, worldRotation: true, worldScale: true);
        }
        private void DoResetProjectCollectionLocation()
        {
            var collection = m_projectService.ProjectCollection;
            collection?.ResetToDefaults(worldPosition: true, worldRotation: false, worldScale: false);
        }
        private void DoResetProjectCollectionVerticalScale()
        {
            var collection = m_projectService.ProjectCollection;
            if (collection == null) return;
            // The x scale becomes the uniform scale: (2, 5, 3) becomes (2, 2, 2), so z is
            // overwritten as well as y.
            float horizontal = collection.transform.localScale.x;
            collection.transform.localScale = new Vector3(horizontal, horizontal, horizontal);
        }
        /// <summary>
        /// Resets rotation and scale but keeps position, the complement of the location-only reset
        /// above.
        /// </summary>
        private void DoResetProjectCollectionRPS() {
            var collection = m_projectService.ProjectCollection;
            collection?.ResetToDefaults(worldPosition: false, worldRotation: true, worldScale: true);
        }
    }
}
