using System;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Follows what the application is busy with and how far it has come.
    /// </summary>
    public interface IProgressMonitorService
    {
        event Action<float> ProgressUpdated;

        event Action<ProgressType> ProgressTypeUpdated;

        ProgressType ProgressType { get; set; }

        void StartLoading();

        void StartPreload();

        void StopLoading();

        void ProgressUpdate(float progress);
    }
}
