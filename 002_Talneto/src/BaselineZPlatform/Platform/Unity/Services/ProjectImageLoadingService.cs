using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Platform.Unity.Services
{
    /// <summary>
    /// Loads project images. Local demo projects ship without an image, and a cloud project's image
    /// comes from the repository of a signed-in user, so neither has one here and the screens show
    /// their default image.
    /// </summary>
    public class ProjectImageLoadingService : IProjectImageLoadingService
    {
        public Task<Sprite> GetProjectImage(ProjectModel project)
        {
            return Task.FromResult<Sprite>(null);
        }
    }
}
