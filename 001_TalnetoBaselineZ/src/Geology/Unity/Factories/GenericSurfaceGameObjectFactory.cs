using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a generic surface.
    /// </summary>
    public class GenericSurfaceGameObjectFactory : GameObjectFactory<GenericSurfaceViewModel>
    {
    }
}
