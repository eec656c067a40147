namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Display options of the well cores.
    /// </summary>
    public class CoresDisplayService
    {
    }
}
