namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Slices through seismic cubes.
    /// </summary>
    public class SeismicSliceService
    {
    }
}
