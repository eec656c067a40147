namespace Talneto.BaselineZ.Platform.Core.Cloud.Api.Models
{
    /// <summary>
    /// The role of a project member; ProjectMemberType3 members may not save.
    /// </summary>
    public enum ProjectMemberType
    {
        ProjectMemberType0,
        ProjectMemberType1,
        ProjectMemberType2,
        ProjectMemberType3
    }
}
