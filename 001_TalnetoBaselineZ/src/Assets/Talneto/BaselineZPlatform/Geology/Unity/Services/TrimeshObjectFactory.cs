namespace Assets.Talneto.BaselineZPlatform.Geology.Unity.Services
{
    /// <summary>
    /// Builds triangle meshes for surfaces.
    /// </summary>
    public class TrimeshObjectFactory
    {
    }
}
