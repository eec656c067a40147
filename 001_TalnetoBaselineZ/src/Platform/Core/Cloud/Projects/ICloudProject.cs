using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;

namespace Talneto.BaselineZ.Platform.Core.Cloud.Projects
{
    /// <summary>
    /// A project opened from the cloud.
    /// </summary>
    public interface ICloudProject
    {
        bool IsOwner { get; }

        /// <summary>
        /// The project's AI settings, or null where it has none.
        /// </summary>
        AiSettingsModel AiSettings { get; }

        /// <summary>
        /// Posts a file with a message on the project's timeline.
        /// </summary>
        Task<PostModel> PostFileWithMessage(string fileName, string message, string contentType, byte[] bytes);

        /// <summary>
        /// The project's presentation, or null when it has none.
        /// </summary>
        Task<RoomPresentation.RoomPresentation> GetPresentation();

        /// <summary>
        /// Keeps the presentation as the project's; false when the server refuses it.
        /// </summary>
        Task<bool> SavePresentation(RoomPresentation.RoomPresentation presentation);
    }
}
