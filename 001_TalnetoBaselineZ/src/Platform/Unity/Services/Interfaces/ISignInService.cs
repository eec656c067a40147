namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Signs users in on this device.
    /// </summary>
    public interface ISignInService
    {
    }
}
