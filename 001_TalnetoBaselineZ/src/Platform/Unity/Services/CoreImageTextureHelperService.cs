using System.IO;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Objects.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Loads a core photograph through the texture service from its file among the demo projects'
    /// files, which the app ships in its streaming assets.
    /// </summary>
    public class CoreImageTextureHelperService : ICoreImageTextureHelperService
    {
        public Task<Texture2D> GetTexture(ICoreImage image)
        {
            return TextureService.GetTextureAsync(Path.Combine(UnityEngine.Application.streamingAssetsPath, image.File));
        }
    }
}
