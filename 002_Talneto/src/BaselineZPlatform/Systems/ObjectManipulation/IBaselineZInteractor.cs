namespace Talneto.BaselineZPlatform.Systems.ObjectManipulation
{
    /// <summary>
    /// A pointer the user aims with: a controller ray, a hand or the mouse.
    /// </summary>
    public interface IBaselineZInteractor
    {
    }
}
