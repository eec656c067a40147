/*
 * Builds the popup objects that show a well core image. Create picks the prefab registered for the
 * image's format and instantiates it as the last child of the requested parent. It then fills the
 * prefab's texture helper with the image, label and name, binds the mesh to the core's view model,
 * and loads the texture only if the object is already active. WellCorePopUpTexture carries the
 * inputs for one such build, and CreateEmpty makes a bare child object under a parent.
 */
using Talneto.BaselineZ.Geology.Core.Objects.Interfaces;
using Talneto.BaselineZ.Geology.Unity.Enums;
using Talneto.BaselineZ.Geology.Unity.Viewer.Connections;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Factories;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZ.Platform.Unity.UIControl.PopUpPanels;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.MRTK.UIControl.PopUpPanels.Textures
{
    public class WellCoreTextureFactory
    {
        ICoreImageTextureHelperService m_coreTextureHelper = null;
        AssetReferencesScriptable m_assetReferences = null;
        BZProjectFactory m_projectFactory = null;
        ProjectService m_projectService = null;

        public WellCoreTextureFactory(ICoreImageTextureHelperService coreTextureHelper, AssetReferencesScriptable assetReferences,
            BZProjectFactory projectFactory, ProjectService projectService)
        {
            m_coreTextureHelper = coreTextureHelper;
            m_assetReferences = assetReferences;
            m_projectFactory = projectFactory;
            m_projectService = projectService;
        }

        /// <summary>
        /// Instantiates a copy of a blank template under the parent and then destroys the template,
        /// so only the copy remains, placed as the parent's last child.
        /// </summary>
        public GameObject CreateEmpty(Transform parent)
        {
            var template = new GameObject();
            var newGameObject = GameObject.Instantiate(template, parent);
            GameObject.Destroy(template);
            newGameObject.transform.SetSiblingIndex(parent.childCount - 1);

            return newGameObject;
        }

        public async Task<GameObject> Create(WellCorePopUpTexture texture, BasePopUpHelper basePopUpHelper)
        {
            texture.BasePopUpHelper = basePopUpHelper;
            // Each image format passed in needs an entry in PopUpWellCoreAssets, and the first
            // entry whose format matches supplies the prefab.
            var textureObject = m_assetReferences.PopUpWellCoreAssets
                                .FirstOrDefault(asset => asset.WellCoreImageFormat == texture.WellCoreImage.Format).PopUpWellCoreAsset;

            var textureGO = m_projectFactory.Create(textureObject);
            // Passing false for worldPositionStays keeps the prefab's local position, rotation and
            // scale relative to the new parent.
            textureGO.transform.SetParent(texture.Parent, false);
            textureGO.transform.SetSiblingIndex(texture.Parent.childCount - 1);

            var helper = textureGO.GetComponent<WellCoreTextureHelper>();
            helper.WellCoreImage = texture.WellCoreImage;
            helper.ChangeText(WellCoreImageTypeList.GetDisplayName(texture.WellCoreImage.CoreType));

            // The name joins ItemId and Format with no separator between them.
            helper.WellCoreName = string.Format("{0}{1}", texture.WellCoreImage.ItemId, texture.WellCoreImage.Format);
            // Adds a view-model connection to the mesh's object with the renderer as an extra
            // argument. It waits until the connection is bound to the core before any texture is
            // loaded.
            await m_projectFactory.AddComponent<Core3DObjectViewModelConnection>(helper.MeshRenderer.gameObject, new object[] { helper.MeshRenderer }).SetViewModelToCore(texture.Core);

            // Loading is skipped for an object that is inactive in the hierarchy, and nothing in
            // this method loads the texture later.
            if (textureGO.activeInHierarchy)
            {
                await helper.SetAndLoadTexture(texture.WellCoreImage);
            }

            // ParentHelper is assigned only after binding and loading have finished.
            helper.ParentHelper = texture.BasePopUpHelper;

            return textureGO;
        }
    }

    /// <summary>
    /// Inputs for one Create call. Parent receives the new object, WellCoreImage selects the prefab
    /// and texture, and Core supplies the view model; Create overwrites BasePopUpHelper with its
    /// own argument.
    /// </summary>
    public sealed class WellCorePopUpTexture
    {
        public BasePopUpHelper BasePopUpHelper { get; set; }
        public ICoreImage WellCoreImage { get; set; }
        public float Height { get; set; }
        public Transform Parent { get; set; }
        public string Name { get; set; }
        public ICore Core { get; set; }
    }
}
