// Stand-in for UnityEngine.Resources (Unity engine): the assets of the Resources folders are the ones
// the host registers by path; the stand-in keeps no unused assets, so unloading them is done at once.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        /// <summary>Puts the asset at the path, as a file in a Resources folder.</summary>
        public static void Register(string path, Object asset) => s_assets[path] = asset;

        /// <summary>The asset at the path, or null.</summary>
        public static Object Load(string path) => s_assets.TryGetValue(path, out var asset) ? asset : null;

        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }
    }
}
