using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a geological target.
    /// </summary>
    public class GeoTargetGameObjectFactory : GameObjectFactory<GeoTargetViewModel>
    {
    }
}
