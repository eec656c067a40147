namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// What a pointer hit.
    /// </summary>
    public class HitEventData
    {
    }
}
