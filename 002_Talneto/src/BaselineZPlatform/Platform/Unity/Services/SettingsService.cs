using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;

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

        /// <summary>
        /// The platform the player runs on, by its name among the application types: an app such as
        /// HEAD runs on several.
        /// </summary>
        public ApplicationType GetPlatformType()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return ApplicationType.Android;
                case RuntimePlatform.IPhonePlayer:
                    return ApplicationType.iOS;
                case RuntimePlatform.WebGLPlayer:
                    return ApplicationType.WebGL;
                default:
                    return ApplicationType.PC;
            }
        }
    }
}
