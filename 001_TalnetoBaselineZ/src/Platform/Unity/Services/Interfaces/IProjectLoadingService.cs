using System;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Tells when a project starts and ends loading.
    /// </summary>
    public interface IProjectLoadingService
    {
        event Action<bool> LoadingChanged;

        bool IsLoading { get; }
    }
}
