namespace Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization
{
    /// <summary>
    /// A data object that holds the stored state of a service.
    /// </summary>
    public interface IDto
    {
    }
}
