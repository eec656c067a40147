using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Display options of the geological model.
    /// </summary>
    public class DisplayService : IDisplayService
    {
    }
}
