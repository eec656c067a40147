namespace Talneto.BaselineZ.HEAD.WorldTransition
{
    /// <summary>
    /// Moves the user between the worlds the room can show.
    /// </summary>
    public class WorldTransitionService
    {
    }
}
