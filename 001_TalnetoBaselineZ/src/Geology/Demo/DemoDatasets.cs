using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Talneto.BaselineZ.Geology.Demo
{
    /// <summary>
    /// The local demo projects that the app set up.
    /// </summary>
    public static class DemoDatasets
    {
        private static readonly List<DemoDataset> s_datasets = new List<DemoDataset>();

        public static IReadOnlyList<DemoDataset> All => s_datasets;

        /// <summary>
        /// Adds the datasets of a data file ({"Projects": [...]}); a dataset with the id of one
        /// already set up replaces it.
        /// </summary>
        public static void Load(string json)
        {
            var file = JsonConvert.DeserializeObject<DemoDatasetFile>(json);
            foreach (var dataset in file.Projects)
            {
                s_datasets.RemoveAll(existing => existing.Id == dataset.Id);
                s_datasets.Add(dataset);
            }
        }

        public static DemoDataset FindByName(string name)
        {
            return s_datasets.FirstOrDefault(dataset => dataset.Name == name);
        }

        private class DemoDatasetFile
        {
            public List<DemoDataset> Projects { get; set; } = new List<DemoDataset>();
        }
    }
}
