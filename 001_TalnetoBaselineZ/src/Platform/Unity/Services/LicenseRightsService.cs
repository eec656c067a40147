using System.Linq;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Reads the rights from the licence that the cloud granted the signed-in account; without a
    /// licence there are none.
    /// </summary>
    public class LicenseRightsService : ILicenseRightsService
    {
        public const string PresentationCreationFeature = "PresentationCreation";
        public const string ModelingPanelFeature = "ConceptModeling";

        /// <summary>
        /// The features the app needs to show a project in the room.
        /// </summary>
        public static readonly string[] RequiredFeatures = { "GeologyViewer", "ARViewer" };

        private readonly IBaselineZCloudService m_cloudService;

        public LicenseRightsService(IBaselineZCloudService cloudService)
        {
            m_cloudService = cloudService;
        }

        public LicenseConfiguration LicenseConfiguration => new LicenseConfiguration { ModelingPanel = HasFeature(ModelingPanelFeature) };

        public bool HasUserPresentationCreationRights()
        {
            return HasFeature(PresentationCreationFeature);
        }

        public bool IsMissingFeatures(out string[] missingFeatures)
        {
            missingFeatures = RequiredFeatures.Where(feature => !HasFeature(feature)).ToArray();
            return missingFeatures.Length > 0;
        }

        private bool HasFeature(string feature)
        {
            var license = m_cloudService.Account.License;
            return license != null && license.Features.Contains(feature);
        }
    }
}
