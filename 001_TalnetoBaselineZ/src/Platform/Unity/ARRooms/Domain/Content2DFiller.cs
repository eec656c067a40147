using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.Domain
{
    /// <summary>
    /// Gets the files that windows show. The attachments of the demo projects' repositories ship in
    /// the app's streaming assets.
    /// </summary>
    public class Content2DFiller
    {
        public Task<byte[]> DownloadRepositoryAttachment(DownloadModel model)
        {
            return File.ReadAllBytesAsync(Path.Combine(UnityEngine.Application.streamingAssetsPath, model.FileName));
        }

        /// <summary>
        /// Keeps the attachment as a file of the app's own and returns its path.
        /// </summary>
        public async Task<string> DownloadAttachment(DownloadModel model)
        {
            var path = Path.Combine(UnityEngine.Application.persistentDataPath, model.FileName);
            await File.WriteAllBytesAsync(path, await DownloadRepositoryAttachment(model));
            return path;
        }
    }
}
