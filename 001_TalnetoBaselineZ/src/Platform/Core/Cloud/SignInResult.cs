namespace Talneto.BaselineZ.Platform.Core.Cloud
{
    /// <summary>
    /// How a sign-in ended.
    /// </summary>
    public enum SignInResult
    {
        Success,
        AlreadyLoggedIn,
        SignInFailedWrongPincode,
        SignInFailedWithLockout,
        SignInFailedNotAllowed
    }
}
