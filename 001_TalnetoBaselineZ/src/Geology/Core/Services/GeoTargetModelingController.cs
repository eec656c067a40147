namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Models geological targets for well planning.
    /// </summary>
    public class GeoTargetModelingController
    {
    }
}
