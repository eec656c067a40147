namespace Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization
{
    /// <summary>
    /// A service whose state is kept in the shared room's session, so users who join get it.
    /// </summary>
    public interface IPhotonSerializationHandler : ISerializationHandler
    {
    }
}
