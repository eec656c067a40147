using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of an area.
    /// </summary>
    public class AreaGameObjectFactory : GameObjectFactory<AreaViewModel>
    {
    }
}
