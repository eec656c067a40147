using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a core.
    /// </summary>
    public class CoreGameObjectFactory : GameObjectFactory<CoreViewModel>
    {
    }
}
