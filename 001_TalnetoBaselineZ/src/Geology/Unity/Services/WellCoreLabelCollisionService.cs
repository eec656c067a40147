namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Keeps the labels of well cores from overlapping.
    /// </summary>
    public class WellCoreLabelCollisionService
    {
    }
}
