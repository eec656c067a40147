namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Calculates the dogleg severity along wells.
    /// </summary>
    public class WellDLSController
    {
    }
}
