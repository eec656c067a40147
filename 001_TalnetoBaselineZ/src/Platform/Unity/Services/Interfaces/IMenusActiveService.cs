namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Whether the menus are shown.
    /// </summary>
    public interface IMenusActiveService
    {
        bool IsPCUIActive { get; set; }
    }
}
