namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// What the users of a shared room show each other.
    /// </summary>
    public interface ICollaborationService
    {
    }
}
