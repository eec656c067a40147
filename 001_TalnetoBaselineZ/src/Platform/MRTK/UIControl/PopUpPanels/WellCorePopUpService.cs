/*
 * Builds a well core pop-up from the prefab named in the asset references and places it at the
 * requested position. It titles the pop-up with the core's name and adds one texture per core
 * image.
 */
using Talneto.BaselineZ.Platform.MRTK.UIControl.PopUpPanels.Textures;
using Talneto.BaselineZ.Platform.Unity.Factories;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZ.Platform.Unity.UIControl.PopUpPanels;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.MRTK.UIControl.PopUpPanels
{
    /// <summary>
    /// Opens a well core's pop-up at a place, titled with the core's name, with its photographs as
    /// textures.
    /// </summary>
    public class WellCorePopUpService : IWellCorePopUpService
    {
        private readonly BZProjectFactory m_projectFactory;
        private readonly AssetReferencesScriptable m_assetReferences;
        private readonly WellCoreTextureFactory m_textureFactory;

        public WellCorePopUpService(BZProjectFactory projectFactory, AssetReferencesScriptable assetReferences, WellCoreTextureFactory textureFactory)
        {
            m_projectFactory = projectFactory;
            m_assetReferences = assetReferences;
            m_textureFactory = textureFactory;
        }

        /// <summary>
        /// Being async void, this returns to its caller at the first await that does not finish at
        /// once. The caller cannot await the textures or catch their failures.
        /// </summary>
        public async void CreatePopUp(Vector3 position, Talneto.BaselineZ.Geology.Core.Objects.Core core)
        {
            var popUp = m_projectFactory.Create(m_assetReferences.PopUpWellCorePrefab).GetComponent<BasePopUpHelper>();
            popUp.transform.position = position;
            popUp.Title.text = core.Name;
            // Each image's texture is awaited before the next one starts, so textures are created
            // in the order of core.Images.
            foreach (var image in core.Images)
            {
                await m_textureFactory.Create(new WellCorePopUpTexture { WellCoreImage = image, Parent = popUp.transform, Core = core }, popUp);
            }
        }
    }
}
