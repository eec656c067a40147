namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Called when a project has loaded; lower indexes are called first.
    /// </summary>
    public interface IProjectLoadHandler : IProjectHandler
    {
        int ProjectLoadCallbackIndex { get; }

        void OnProjectLoad();
    }
}
