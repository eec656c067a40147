namespace Talneto.BaselineZ.Platform.Core.CommandSystem
{
    /// <summary>
    /// The steps made on the open project, which every participant undoes and redoes together.
    /// </summary>
    public interface ICommandStackServiceWithSync
    {
        void Undo();

        void Redo();
    }
}
