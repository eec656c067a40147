namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// What the signed-in user may do in the selected project.
    /// </summary>
    public interface IUserProjectPermissionsService
    {
        bool HasPresentationCreationPermission();

        bool CanSave();
    }
}
