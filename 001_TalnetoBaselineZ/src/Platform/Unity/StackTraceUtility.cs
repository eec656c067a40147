using System.Diagnostics;

namespace Talneto.BaselineZ.Platform.Unity
{
    /// <summary>
    /// Where a log message comes from.
    /// </summary>
    public static class StackTraceUtility
    {
        /// <summary>
        /// The method that asks, as Type.Method.
        /// </summary>
        public static string ExtractPlaceOfCall()
        {
            var method = new StackTrace(1).GetFrame(0)?.GetMethod();
            return method == null ? string.Empty : $"{method.DeclaringType?.Name}.{method.Name}";
        }
    }
}
