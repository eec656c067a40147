namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Created once at install so the container injects its constructor.
    /// </summary>
    public class GeologyServiceInjection
    {
    }
}
