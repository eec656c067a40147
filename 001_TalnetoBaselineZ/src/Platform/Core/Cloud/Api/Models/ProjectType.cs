namespace Talneto.BaselineZ.Platform.Core.Cloud.Api.Models
{
    /// <summary>
    /// Where a project comes from.
    /// </summary>
    public enum ProjectType
    {
        Cloud,
        LocalDemo
    }
}
