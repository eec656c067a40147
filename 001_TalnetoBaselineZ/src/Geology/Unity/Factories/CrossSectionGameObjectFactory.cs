using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a cross section.
    /// </summary>
    public class CrossSectionGameObjectFactory : GameObjectFactory<CrossSectionViewModel>
    {
    }
}
