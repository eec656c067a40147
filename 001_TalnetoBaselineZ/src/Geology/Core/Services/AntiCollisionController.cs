namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Checks planned wells against the anti-collision planes.
    /// </summary>
    public class AntiCollisionController
    {
    }
}
