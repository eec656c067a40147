using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Platform.Unity.Services
{
    /// <summary>
    /// Loads the image of a project.
    /// </summary>
    public interface IProjectImageLoadingService
    {
        /// <summary>
        /// The project's image, or null when it has none.
        /// </summary>
        Task<Sprite> GetProjectImage(ProjectModel project);
    }
}
