using System;
using System.Threading.Tasks;

namespace Talneto.BaselineZ.Platform.Unity.Serialization
{
    /// <summary>
    /// Saves the project's state to the cloud and tells when a save starts and ends.
    /// </summary>
    public interface ISerializationCloudService
    {
        event Action OnStartSaving;

        event Action OnDoneSaving;

        /// <summary>
        /// Saves the open project to the cloud.
        /// </summary>
        Task SaveProject();
    }
}
