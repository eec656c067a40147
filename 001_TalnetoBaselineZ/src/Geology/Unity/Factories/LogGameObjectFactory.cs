using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a log, under its log set's object.
    /// </summary>
    public class LogGameObjectFactory : GameObjectFactory<LogViewModel>
    {
        protected override bool UnderParentObject => true;
    }
}
