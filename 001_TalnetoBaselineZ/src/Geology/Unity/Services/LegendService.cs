namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// The colour legend of the shown properties.
    /// </summary>
    public class LegendService
    {
    }
}
