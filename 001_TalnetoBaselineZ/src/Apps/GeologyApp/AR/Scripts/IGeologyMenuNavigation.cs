using System.Threading.Tasks;

namespace Talneto.BaselineZ.Apps.GeologyApp.AR.Scripts
{
    /// <summary>
    /// Moves the AR app between its screens.
    /// </summary>
    public interface IGeologyMenuNavigation
    {
        /// <summary>
        /// Shows the screen of the state; completes when it has animated in.
        /// </summary>
        Task SetNavigationState(MenuNavigationStateEnum state);
    }
}
