namespace Talneto.BaselineZPlatform.Platform.Interfaces
{
    /// <summary>
    /// The platform's logger; a first-commit file names it, and the code here logs through DebugTools.
    /// </summary>
    public static class Logger
    {
    }
}
