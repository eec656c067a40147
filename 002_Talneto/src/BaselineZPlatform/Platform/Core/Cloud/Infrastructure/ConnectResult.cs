namespace Talneto.BaselineZPlatform.Platform.Core.Cloud.Infrastructure
{
    /// <summary>
    /// How connecting to a cloud server ended.
    /// </summary>
    public enum ConnectResult
    {
        Success,
        ServerUnreachable
    }
}
