using Talneto.BaselineZPlatform.Platform.Unity.SignIn;

namespace Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Keeps the session to restore when the app starts again.
    /// </summary>
    public interface IStartUpService
    {
        /// <summary>
        /// Stores the signed-in session to restore at the next start, or, with false or nobody
        /// signed in, that there is none.
        /// </summary>
        void StoreSessionDetails(bool restoreSession);

        /// <summary>
        /// The stored session, or null; it is restored once, so it is forgotten here.
        /// </summary>
        StartUpDetails TakeSessionDetails();
    }
}
