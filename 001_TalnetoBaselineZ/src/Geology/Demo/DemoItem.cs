using System;
using Newtonsoft.Json.Linq;
using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Demo
{
    /// <summary>
    /// An item of a demo project as the data file gives it: its kind (the item class name), id,
    /// name and location in project coordinates; optionally the id of its parent item and the values
    /// of its kind's own properties (a well's stations, a grid's size, a property's classes).
    /// </summary>
    [Serializable]
    public class DemoItem
    {
        public string Kind { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }

        public float[] Location { get; set; } = new float[3];

        public string Parent { get; set; }

        public JObject Data { get; set; }

        public static DemoItem FromItem(Item item)
        {
            return new DemoItem
            {
                Kind = item.GetType().Name,
                Id = item.ItemId,
                Name = item.Name,
                Location = new[] { item.Location.x, item.Location.y, item.Location.z }
            };
        }
    }
}
