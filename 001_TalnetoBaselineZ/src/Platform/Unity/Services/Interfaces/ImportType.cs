namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Where a project's data comes from: the cloud, or files on the device (the demo projects).
    /// </summary>
    public enum ImportType
    {
        Cloud,
        LocalFile
    }
}
