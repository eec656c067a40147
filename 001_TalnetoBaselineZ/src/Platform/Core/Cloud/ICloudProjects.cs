using Talneto.BaselineZ.Platform.Core.Cloud.Projects;

namespace Talneto.BaselineZ.Platform.Core.Cloud
{
    /// <summary>
    /// The projects of the cloud client; ActiveProject is the one opened, or null.
    /// </summary>
    public interface ICloudProjects
    {
        ICloudProject ActiveProject { get; }
    }
}
