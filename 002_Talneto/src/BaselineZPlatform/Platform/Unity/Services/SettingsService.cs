using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZPlatform.Platform.Unity.Services
{
    /// <summary>
    /// Settings of the running application, such as the kind of application it runs as.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        private ApplicationType m_applicationType;

        public void SetApplicationType(ApplicationType applicationType)
        {
            m_applicationType = applicationType;
        }

        public ApplicationType GetApplicationType()
        {
            return m_applicationType;
        }
    }
}
