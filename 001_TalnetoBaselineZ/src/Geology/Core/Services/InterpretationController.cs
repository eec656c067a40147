namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// Interprets horizons and faults on seismic.
    /// </summary>
    public class InterpretationController
    {
    }
}
