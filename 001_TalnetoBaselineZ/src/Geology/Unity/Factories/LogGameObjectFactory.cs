using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a log.
    /// </summary>
    public class LogGameObjectFactory : GameObjectFactory<LogViewModel>
    {
    }
}
