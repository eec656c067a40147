namespace Talneto.BaselineZ.Platform.Unity.Services.MovementService
{
    /// <summary>
    /// Raised by a mover when a move starts, goes on or ends.
    /// </summary>
    public delegate void MoveEventHandler(object sender, MoveEventHandlerArgs args);
}
