namespace Talneto.BaselineZ.Platform.Unity.FirstTimeUser
{
    /// <summary>
    /// The guided flow shown to a user the first time; it is not running until started.
    /// </summary>
    public class FirstTimeUserService : IFirstTimeUserService
    {
        public bool RunningFirstTimeUserFlow { get; private set; }
    }
}
