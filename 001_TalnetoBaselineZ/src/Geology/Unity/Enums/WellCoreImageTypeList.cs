using System.Collections.Generic;

namespace Talneto.BaselineZ.Geology.Unity.Enums
{
    /// <summary>
    /// The kinds of light a core is photographed under, with their display names.
    /// </summary>
    public static class WellCoreImageTypeList
    {
        private static readonly Dictionary<string, string> s_displayNames = new Dictionary<string, string>
        {
            { "WhiteLight", "White light" },
            { "UltraViolet", "UV light" }
        };

        /// <summary>
        /// The display name of a kind; an unknown kind shows as it is.
        /// </summary>
        public static string GetDisplayName(string coreType)
        {
            return coreType != null && s_displayNames.TryGetValue(coreType, out var name) ? name : coreType;
        }
    }
}
