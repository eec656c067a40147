using System.IO;
using Talneto.BaselineZ.Geology.Demo;

namespace Talneto.BaselineZ.Apps.GeologyApp
{
    /// <summary>
    /// The datasets of the geology app: the local demo projects shipped with it in
    /// DemoDatasets.json.
    /// </summary>
    public static class GeologyAppConfiguration
    {
        public const string DemoDatasetsResource = "DemoDatasets.json";

        public static void SetupDatasets()
        {
            var assembly = typeof(GeologyAppConfiguration).Assembly;
            foreach (var name in assembly.GetManifestResourceNames())
            {
                if (!name.EndsWith(DemoDatasetsResource))
                {
                    continue;
                }

                using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
                {
                    DemoDatasets.Load(reader.ReadToEnd());
                }
            }
        }
    }
}
