namespace Talneto.BaselineZ.Platform.Unity.Factories
{
    /// <summary>
    /// Loads the game objects of the project's items.
    /// </summary>
    public interface IGameObjectLoadingService
    {
    }
}
