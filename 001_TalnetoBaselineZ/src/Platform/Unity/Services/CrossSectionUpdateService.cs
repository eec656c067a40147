namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Keeps the cross sections of the model up to date; nothing here calls on it yet.
    /// </summary>
    public class CrossSectionUpdateService : ICrossSectionUpdateService
    {
    }
}
