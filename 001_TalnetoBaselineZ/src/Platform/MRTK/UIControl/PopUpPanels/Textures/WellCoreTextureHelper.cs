using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Objects.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.UIControl.PopUpPanels;
using TMPro;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Platform.MRTK.UIControl.PopUpPanels.Textures
{
    /// <summary>
    /// A core photograph on a pop-up: the image's texture on a mesh, with a text naming the kind of
    /// light it was taken under.
    /// </summary>
    public class WellCoreTextureHelper : MonoBehaviour
    {
        public MeshRenderer MeshRenderer;
        public GameObject TextureGO;
        [SerializeField] private TMP_Text m_text;

        private ICoreImageTextureHelperService m_coreImageTextureHelperService;

        public ICoreImage WellCoreImage { get; set; }
        public string WellCoreName { get; set; }
        public BasePopUpHelper ParentHelper { get; set; }

        [Inject]
        private void Construct(ICoreImageTextureHelperService coreImageTextureHelperService)
        {
            m_coreImageTextureHelperService = coreImageTextureHelperService;
        }

        public void ChangeText(string text)
        {
            m_text.text = text;
        }

        /// <summary>
        /// Loads the image's file and shows it on the mesh.
        /// </summary>
        public async Task SetAndLoadTexture(ICoreImage image)
        {
            WellCoreImage = image;
            MeshRenderer.material.mainTexture = await m_coreImageTextureHelperService.GetTexture(image);
        }

        /// <summary>
        /// The user takes the texture out of the pop-up; its text shows only with enableUI.
        /// </summary>
        public virtual void GrabTexture(bool enableUI)
        {
            m_text.gameObject.SetActive(enableUI);
        }

        public virtual void ReturnTexture()
        {
            m_text.gameObject.SetActive(true);
        }

        public virtual void ChangeSize(Vector3 size, float factor)
        {
            TextureGO.transform.localScale = size * factor;
        }
    }
}
