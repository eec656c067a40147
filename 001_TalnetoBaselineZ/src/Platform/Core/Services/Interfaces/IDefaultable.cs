namespace Talneto.BaselineZ.Platform.Core.Services.Interfaces
{
    /// <summary>
    /// An object whose settings can be put back to their default values.
    /// </summary>
    public interface IDefaultable
    {
        void ResetToDefaults();
    }
}
