namespace Talneto.BaselineZ.HEAD.WorldTransition
{
    /// <summary>
    /// Puts the geological model back in place after a world transition.
    /// </summary>
    public class WorldTransitionResetGeoModelService
    {
    }
}
