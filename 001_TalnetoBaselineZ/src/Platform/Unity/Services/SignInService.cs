using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Signs users in on this device.
    /// </summary>
    public class SignInService : ISignInService
    {
    }
}
