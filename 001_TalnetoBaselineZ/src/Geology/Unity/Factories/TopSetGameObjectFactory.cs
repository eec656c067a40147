using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a set of formation tops.
    /// </summary>
    public class TopSetGameObjectFactory : GameObjectFactory<TopSetViewModel>
    {
    }
}
