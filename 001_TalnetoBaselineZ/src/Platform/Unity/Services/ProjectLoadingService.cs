using System;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Follows the progress monitor: a project is loading while the progress is LOADING.
    /// </summary>
    public class ProjectLoadingService : IProjectLoadingService
    {
        public event Action<bool> LoadingChanged;

        public bool IsLoading { get; private set; }

        public ProjectLoadingService(IProgressMonitorService progressMonitorService)
        {
            progressMonitorService.ProgressTypeUpdated += OnProgressTypeUpdated;
        }

        private void OnProgressTypeUpdated(ProgressType progressType)
        {
            var isLoading = progressType == ProgressType.LOADING;
            if (isLoading == IsLoading)
            {
                return;
            }

            IsLoading = isLoading;
            LoadingChanged?.Invoke(isLoading);
        }
    }
}
