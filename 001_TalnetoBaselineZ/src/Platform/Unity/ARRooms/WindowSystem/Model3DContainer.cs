/*
 * Fits an imported 3D model into the window. It scales the model so its largest side matches the
 * reference size and parents it under ModelParent, shifted by its bounds center. It adds mesh
 * colliders, registers them with the parent ManipulationMediator, and plays the first animation
 * clip if there is one. InitContent3DModel runs these steps in that order.
 */
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using System.Linq;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem
{
    public class Model3DContainer : ContentContainer
    {
        public Transform InitialScaleReference;
        public Transform ModelParent;

        public void InitContent3DModel(GameObject model3D)
        {
            ScaleToFitReferenceBox(model3D);
            AddColliders(model3D);

            SetAnimation(model3D);
        }

        private void ScaleToFitReferenceBox(GameObject model3D)
        {
            Bounds bounds = GetBoundsInChildren(model3D);

            // Calculate scale per dimension
            float x = (bounds.size.x / InitialScaleReference.localScale.x);
            // Each value is the model size divided by the reference scale on one axis, and the
            // largest decides. E.g. a 4×2×1 model with reference 2×2×2 gives 2, 1 and 0.5, so the
            // model is halved and fits on every axis.
            float y = (bounds.size.y / InitialScaleReference.localScale.y);
            float z = (bounds.size.z / InitialScaleReference.localScale.z);

            // Take largest dimension
            var newScale = Mathf.Max(x, y, z);
            model3D.transform.localScale = model3D.transform.localScale / newScale;
            model3D.transform.SetParent(ModelParent, false);

            // The bounds were taken in world space before reparenting; the model is moved back by
            // their center, divided by the same factor.
            Vector3 newCenter = bounds.center / newScale;
            model3D.transform.localPosition -= newCenter;
        }

        private void AddColliders(GameObject model3D)
        {
            MeshFilter[] mfs = model3D.GetComponentsInChildren<MeshFilter>();
            foreach (MeshFilter mf in mfs)
            {
                // MeshFilter.mesh gives the filter its own mesh instance, while skinned meshes
                // below use the shared mesh.
                mf.gameObject.AddComponent<MeshCollider>().sharedMesh = mf.mesh;
            }

            SkinnedMeshRenderer[] smrs = model3D.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer smr in smrs)
            {
                smr.gameObject.AddComponent<MeshCollider>().sharedMesh = smr.sharedMesh;
            }


            // A ManipulationMediator must exist on this object or a parent. Every collider under
            // the model is handed to it, including any the model already had.
            var mediator = GetComponentInParent<ManipulationMediator>();
            mediator.AddColliders(model3D.GetComponentsInChildren<Collider>());
        }

        private void SetAnimation(GameObject model3D)
        {
            if (model3D.TryGetComponent<Animation>(out var anim))
            {
                // Enumerating an Animation yields its AnimationStates, and the first one becomes
                // the default clip.
                var firstClip = (new System.Collections.Generic.List<AnimationState>(anim.Cast<AnimationState>())).FirstOrDefault();

                if (anim != null && firstClip != null)
                {
                    anim.clip = firstClip.clip;

                    anim?.Play();
                }
            }
        }

        Bounds GetBoundsInChildren(GameObject model3D)
        {
            Renderer[] renderers = model3D.GetComponentsInChildren<Renderer>();
            // first becomes true once a renderer's bounds are taken. With no renderers, the result
            // is a zero-size Bounds at the origin.
            bool first = false;
            Bounds result = new Bounds();
            foreach (Renderer r in renderers)
            {
                if (!first) { result = r.bounds; first = true; }
                else result.Encapsulate(r.bounds);
            }
            return result;
        }
    }
}
