namespace Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service
{
    /// <summary>
    /// Whether the presentation as edited here is the one kept in the cloud.
    /// </summary>
    public enum SyncState
    {
        NotSynced,
        Syncning,
        Synced,
        Disconnected
    }
}
