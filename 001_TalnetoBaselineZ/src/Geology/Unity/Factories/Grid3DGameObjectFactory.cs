using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a 3D grid.
    /// </summary>
    public class Grid3DGameObjectFactory : GameObjectFactory<Grid3DViewModel>
    {
    }
}
