namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Keeps the properties that items can be coloured by.
    /// </summary>
    public class PropertyService
    {
    }
}
