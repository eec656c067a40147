namespace Talneto.BaselineZ.Platform.Core.Cloud.Projects
{
    /// <summary>
    /// A project opened from the cloud.
    /// </summary>
    public interface ICloudProject
    {
        bool IsOwner { get; }
    }
}
