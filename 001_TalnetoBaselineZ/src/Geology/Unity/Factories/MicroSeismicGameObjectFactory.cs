using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a micro-seismic event set.
    /// </summary>
    public class MicroSeismicGameObjectFactory : GameObjectFactory<MicroSeismicViewModel>
    {
    }
}
