namespace Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization
{
    /// <summary>
    /// A service whose state is saved with the project as JSON.
    /// </summary>
    public interface IJSonSerializationHandler : ISerializationHandler
    {
    }
}
