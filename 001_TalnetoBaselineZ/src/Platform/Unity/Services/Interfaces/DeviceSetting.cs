namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// One setting kept on this device.
    /// </summary>
    public class DeviceSetting<T>
    {
        public T Value { get; set; }
    }
}
