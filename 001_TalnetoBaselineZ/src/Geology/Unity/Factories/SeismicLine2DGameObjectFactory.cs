using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a 2D seismic line.
    /// </summary>
    public class SeismicLine2DGameObjectFactory : GameObjectFactory<SeismicLine2DViewModel>
    {
    }
}
