namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Tools shown at the tip of the pointer ray.
    /// </summary>
    public class RayTipToolsService
    {
    }
}
