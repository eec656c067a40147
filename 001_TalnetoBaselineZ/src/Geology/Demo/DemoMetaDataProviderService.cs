namespace Talneto.BaselineZ.Geology.Demo
{
    /// <summary>
    /// Gives the metadata of the demo projects that the app set up.
    /// </summary>
    public class DemoMetaDataProviderService : IDemoMetaDataProviderService
    {
        public DemoDataset GetProjectData(string projectName)
        {
            return DemoDatasets.FindByName(projectName);
        }
    }
}
