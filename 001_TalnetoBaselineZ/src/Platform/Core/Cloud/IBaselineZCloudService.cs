namespace Talneto.BaselineZ.Platform.Core.Cloud
{
    /// <summary>
    /// The client of the cloud: the signed-in account and its projects.
    /// </summary>
    public interface IBaselineZCloudService
    {
        ICloudAccount Account { get; }

        ICloudProjects Projects { get; }
    }
}
