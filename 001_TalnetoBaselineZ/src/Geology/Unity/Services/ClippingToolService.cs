namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Clips the model to a box.
    /// </summary>
    public class ClippingToolService
    {
    }
}
