namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Imports geology items into the open project.
    /// </summary>
    public class ImportService
    {
    }
}
