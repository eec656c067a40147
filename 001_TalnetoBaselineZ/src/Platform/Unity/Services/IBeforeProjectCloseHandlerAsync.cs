using System.Threading.Tasks;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// A handler with work to finish before the project closes, lowest callback index first.
    /// </summary>
    public interface IBeforeProjectCloseHandlerAsync : IProjectHandler
    {
        int BeforeProjectCloseAsyncCallbackIndex { get; }

        Task OnBeforeProjectCloseAsync();
    }
}
