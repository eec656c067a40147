namespace Talneto.BaselineZ.HEAD.WorldTransition
{
    /// <summary>
    /// The spectator mode, in which a user follows the presenter.
    /// </summary>
    public class SpectatorModeService
    {
    }
}
