namespace Talneto.BaselineZ.Platform.Unity.ARRooms.Domain
{
    /// <summary>
    /// Where a piece of content comes from: its attachment id in the project's repository, its file
    /// name, or its address among the app's resources.
    /// </summary>
    public class DownloadModel
    {
        public string Id { get; set; }

        public string FileName { get; set; }

        public string Url { get; set; }
    }
}
