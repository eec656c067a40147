namespace Talneto.BaselineZ.Platform.Unity.Application
{
    /// <summary>
    /// Names and numbers that the whole application shares.
    /// </summary>
    public static class ApplicationConstants
    {
        /// <summary>
        /// The scene of the shared room, loaded after sign-in.
        /// </summary>
        public const string RoomScene = "BaselineZ-2-Room";

        /// <summary>
        /// Set at start-up by GameVersion.
        /// </summary>
        public static string IosBuildNumber { get; set; }

        /// <summary>
        /// Set at start-up by GameVersion.
        /// </summary>
        public static string AndroidBuildNumber { get; set; }
    }
}
