using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a set of logs, under its well's object.
    /// </summary>
    public class LogSetGameObjectFactory : GameObjectFactory<LogSetViewModel>
    {
        protected override bool UnderParentObject => true;
    }
}
