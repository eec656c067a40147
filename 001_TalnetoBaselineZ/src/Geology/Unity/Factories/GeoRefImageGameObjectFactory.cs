using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a georeferenced image.
    /// </summary>
    public class GeoRefImageGameObjectFactory : GameObjectFactory<GeoRefImageViewModel>
    {
    }
}
