namespace Talneto.BaselineZ.Platform.Core.Services.Interfaces
{
    /// <summary>
    /// The service locator that bridges to the dependency-injection containers.
    /// </summary>
    public interface IServiceContainer
    {
    }
}
