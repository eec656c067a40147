namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Called when the project closes; lower indexes are called first.
    /// </summary>
    public interface IProjectCloseHandler : IProjectHandler
    {
        int ProjectCloseCallbackIndex { get; }

        void OnProjectClose();
    }
}
