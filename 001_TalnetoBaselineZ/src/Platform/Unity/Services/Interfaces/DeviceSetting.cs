using System;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// One setting kept on this device; a new value raises ValueChanged, then SettingUpdated.
    /// </summary>
    public class DeviceSetting<T>
    {
        private T m_value;

        public DeviceSetting(T defaultValue = default)
        {
            m_value = defaultValue;
        }

        public event Action<T> ValueChanged;

        public event Action SettingUpdated;

        public T Value
        {
            get => m_value;
            set
            {
                m_value = value;
                ValueChanged?.Invoke(value);
                SettingUpdated?.Invoke();
            }
        }
    }
}
