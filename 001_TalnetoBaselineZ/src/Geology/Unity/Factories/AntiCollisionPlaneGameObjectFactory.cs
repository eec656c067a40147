using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of an anti-collision plane.
    /// </summary>
    public class AntiCollisionPlaneGameObjectFactory : GameObjectFactory<AntiCollisionPlaneViewModel>
    {
    }
}
