namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Materials and prefabs of the geology items.
    /// </summary>
    public class GeologyResourcesService
    {
    }
}
