namespace Talneto.BaselineZ.Geology.Unity.Services.Interfaces
{
    /// <summary>
    /// The colour sets that items are coloured with.
    /// </summary>
    public interface IColorSetService
    {
    }
}
