namespace Talneto.BaselineZ.Platform.Core.Cloud
{
    /// <summary>
    /// The client of the cloud: the signed-in account and its projects.
    /// </summary>
    public interface IBaselineZCloudService
    {
        /// <summary>
        /// The server signed in to, or null.
        /// </summary>
        BaselineZServer ConnectedServer { get; }

        ICloudAccount Account { get; }

        ICloudProjects Projects { get; }
    }
}
