using System;
using System.Threading.Tasks;

namespace Talneto.BaselineZ.Platform.Unity.Serialization
{
    /// <summary>
    /// Saves the project's state to the cloud.
    /// </summary>
    public class SerializationCloudService : ISerializationCloudService
    {
        public event Action OnStartSaving;
        public event Action OnDoneSaving;

        public Task SaveProject()
        {
            OnStartSaving?.Invoke();
            OnDoneSaving?.Invoke();
            return Task.CompletedTask;
        }
    }
}
