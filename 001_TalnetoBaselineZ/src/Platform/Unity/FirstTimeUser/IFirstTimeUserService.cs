namespace Talneto.BaselineZ.Platform.Unity.FirstTimeUser
{
    /// <summary>
    /// The guided flow shown to a user the first time.
    /// </summary>
    public interface IFirstTimeUserService
    {
        bool RunningFirstTimeUserFlow { get; }
    }
}
