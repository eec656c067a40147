using System.Threading.Tasks;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Keeps the files of the open project's content on disk.
    /// </summary>
    public interface IProjectContentService
    {
        /// <summary>
        /// Writes the image to a new file and returns its path.
        /// </summary>
        Task<string> WriteImageBytesToDisk(byte[] bytes);

        /// <summary>
        /// Writes the video to a new file and returns its path.
        /// </summary>
        Task<string> WriteVideoBytesToDisk(byte[] bytes);
    }
}
