using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Demo
{
    /// <summary>
    /// An item of a demo project as the data file gives it: its kind (the item class name), id,
    /// name and location in project coordinates, and what some kinds add.
    /// </summary>
    [Serializable]
    public class DemoItem
    {
        public string Kind { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }

        public float[] Location { get; set; } = new float[3];

        /// <summary>
        /// Id of the item this one belongs to, e.g. a core's core set or an information point's item.
        /// </summary>
        public string Parent { get; set; }

        public float MD { get; set; }

        /// <summary>
        /// A core's base depth.
        /// </summary>
        public float EndMD { get; set; }

        /// <summary>
        /// A core's photographs.
        /// </summary>
        public List<CoreImage> Images { get; set; }

        /// <summary>
        /// Values of the kind's own properties, such as a well's stations, a grid's size or a
        /// property's classes and cell values.
        /// </summary>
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
