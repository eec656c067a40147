namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// The rights that the user's licence grants.
    /// </summary>
    public interface ILicenseRightsService
    {
        /// <summary>
        /// The panels the licence opens.
        /// </summary>
        LicenseConfiguration LicenseConfiguration { get; }

        bool HasUserPresentationCreationRights();

        /// <summary>
        /// True when the licence lacks any feature the app needs; the missing ones are given.
        /// </summary>
        bool IsMissingFeatures(out string[] missingFeatures);
    }
}
