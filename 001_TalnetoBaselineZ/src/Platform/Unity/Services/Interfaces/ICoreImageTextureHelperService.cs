using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Objects.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Gives the texture of a core's photograph.
    /// </summary>
    public interface ICoreImageTextureHelperService
    {
        Task<Texture2D> GetTexture(ICoreImage image);
    }
}
