namespace Talneto.BaselineZ.Platform.Unity.ViewModelAdmin
{
    /// <summary>
    /// Registers the admin view models that group the view models of one kind.
    /// </summary>
    public class AdminViewModelRegistrationService : IAdminViewModelRegistrationService
    {
    }
}
