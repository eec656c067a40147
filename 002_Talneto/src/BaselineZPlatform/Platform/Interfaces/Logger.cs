namespace Talneto.BaselineZPlatform.Platform.Interfaces
{
    /// <summary>
    /// The platform's logger; the code here logs through DebugTools.
    /// </summary>
    public static class Logger
    {
    }
}
