namespace Talneto.BaselineZ.Platform.Unity.ARRooms.Domain
{
    /// <summary>
    /// A piece of content for a window and where it is to be had.
    /// </summary>
    public class ContentItem
    {
        public ContentSource ContentSource { get; set; }

        public DownloadModel DownloadModel { get; set; }
    }

    public enum ContentSource
    {
        FromRepositoryStream,
        FromFile,
        FromResources
    }
}
