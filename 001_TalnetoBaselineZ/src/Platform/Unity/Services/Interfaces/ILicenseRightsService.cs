namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// The rights that the user's licence grants.
    /// </summary>
    public interface ILicenseRightsService
    {
        bool HasUserPresentationCreationRights();
    }
}
