namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Plans new wells.
    /// </summary>
    public class WellPlanningController
    {
    }
}
