using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// The colour sets that items are coloured with.
    /// </summary>
    public class ColorSetService : IColorSetService
    {
    }
}
