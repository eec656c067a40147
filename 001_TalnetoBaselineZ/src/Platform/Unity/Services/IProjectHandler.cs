namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Marks a service that takes part in the project load and close callbacks.
    /// </summary>
    public interface IProjectHandler
    {
    }
}
