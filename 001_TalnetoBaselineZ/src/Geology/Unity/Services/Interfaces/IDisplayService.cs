namespace Talneto.BaselineZ.Geology.Unity.Services.Interfaces
{
    /// <summary>
    /// Display options of the geological model.
    /// </summary>
    public interface IDisplayService
    {
    }
}
