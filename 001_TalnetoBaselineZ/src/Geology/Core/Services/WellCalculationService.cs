namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Calculates well paths from their stations.
    /// </summary>
    public class WellCalculationService
    {
    }
}
