/*
 * Spins the well-core model slowly about its Y axis while rotation is enabled, the core isn't
 * grabbed and its parent sits at the local origin, and scales the mesh with a half-second DOTween
 * tween.
 */
using DG.Tweening;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.MRTK.UIControl.PopUpPanels.Textures
{
    public class WellCoreTextureCoreHelper : WellCoreTextureHelper
    {
        public bool Rotate = false;

        private bool m_coreGrabbed = false;
        public Transform CoreParent;

        private void FixedUpdate()
        {
            // The parent must be at exactly Vector3.zero. FixedUpdate runs once per physics step,
            // so the turn rate in degrees per second depends on the fixed timestep.
            if (Rotate && !m_coreGrabbed && CoreParent.localPosition == Vector3.zero)
            {
                TextureGO.transform.localEulerAngles += new Vector3(0, -1);
            }
        }

        public override void GrabTexture(bool enableUI)
        {
            base.GrabTexture(enableUI);

            m_coreGrabbed = true;
        }

        public override void ReturnTexture()
        {
            base.ReturnTexture();

            m_coreGrabbed = false;
        }

        public override void ChangeSize(Vector3 size, float factor)
        {
            MeshRenderer.gameObject.transform.DOScale(new Vector3(size.x * factor, size.y * factor, size.z * factor), 0.5f);
        }
    }
}
