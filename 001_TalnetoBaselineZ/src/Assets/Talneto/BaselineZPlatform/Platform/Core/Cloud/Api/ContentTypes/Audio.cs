namespace Assets.Talneto.BaselineZPlatform.Platform.Core.Cloud.Api.ContentTypes
{
    /// <summary>
    /// Content types of audio files sent to the cloud.
    /// </summary>
    public static class Audio
    {
        public const string Wav = "audio/wav";
    }
}
