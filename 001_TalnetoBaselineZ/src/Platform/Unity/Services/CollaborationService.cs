using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// What the users of a shared room show each other.
    /// </summary>
    public class CollaborationService : ICollaborationService
    {
    }
}
