using System;
using System.Globalization;

namespace Talneto.BaselineZ.Platform.Unity.Utils
{
    /// <summary>
    /// Text formats of the user interface.
    /// </summary>
    public static class StringUtility
    {
        /// <summary>
        /// A project date as "2 Nov 2026", with the time ("2 Nov 2026 09:30") when asked.
        /// </summary>
        public static string FormatProjectDate(DateTime date, bool includeTime)
        {
            return date.ToString(includeTime ? "d MMM yyyy HH:mm" : "d MMM yyyy", CultureInfo.InvariantCulture);
        }
    }
}
