namespace Talneto.BaselineZ.Platform.Core.Services.Interfaces
{
    /// <summary>
    /// A service that can be returned to its starting state; ServiceContainer.ResetServices calls
    /// Reset on every bound one.
    /// </summary>
    public interface IService
    {
        void Reset();
    }
}
