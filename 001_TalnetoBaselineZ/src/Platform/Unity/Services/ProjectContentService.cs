/*
 * Saves the given image or video bytes as a new file under the app's persistent data folder, and
 * returns the file's full path once writing has finished.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Writes the open project's content to new files in the app's ProjectContent folder.
    /// </summary>
    public class ProjectContentService : IProjectContentService
    {
        public Task<string> WriteImageBytesToDisk(byte[] bytes)
        {
            return Write(bytes, ".png");
        }

        public Task<string> WriteVideoBytesToDisk(byte[] bytes)
        {
            return Write(bytes, ".mp4");
        }

        private static async Task<string> Write(byte[] bytes, string extension)
        {
            // CreateDirectory makes the folder when it is missing and just returns it when
            // present, so no earlier setup call is needed.
            var folder = Directory.CreateDirectory(Path.Combine(UnityEngine.Application.persistentDataPath, "ProjectContent")).FullName;
            var path = Path.Combine(folder, Guid.NewGuid() + extension);
            await File.WriteAllBytesAsync(path, bytes);
            return path;
        }
    }
}
