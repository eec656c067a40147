namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Keeps the cross sections of the model up to date.
    /// </summary>
    public interface ICrossSectionUpdateService
    {
    }
}
