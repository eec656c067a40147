namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Settings of the running application.
    /// </summary>
    public interface ISettingsService
    {
        ApplicationType GetApplicationType();
    }
}
