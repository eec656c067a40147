using System.Threading.Tasks;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Tells whether the open project holds items of a kind.
    /// </summary>
    public interface IRepositoryItemExistCheckerService
    {
        Task<bool> CoreExistInProject();
    }
}
