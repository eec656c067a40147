namespace Talneto.BaselineZ.Geology.Demo
{
    /// <summary>
    /// The metadata of the local demo projects.
    /// </summary>
    public interface IDemoMetaDataProviderService
    {
        /// <summary>
        /// The demo project of that name, or null.
        /// </summary>
        DemoDataset GetProjectData(string projectName);
    }
}
