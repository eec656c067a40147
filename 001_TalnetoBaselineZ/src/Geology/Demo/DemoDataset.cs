using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Core.Cloud.Projects.RoomPresentation;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Core.Utils;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Demo
{
    /// <summary>
    /// A local demo project: its metadata and its items.
    /// </summary>
    [Serializable]
    public class DemoDataset
    {
        private static readonly string[] s_itemNamespaces = { "Talneto.BaselineZ.Geology.Core.Objects", "Talneto.BaselineZ.Platform.Core.Objects" };

        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Size in megabytes.
        /// </summary>
        public float Size { get; set; }

        public DateTime LastViewedTime { get; set; }

        public List<DemoItem> Items { get; set; } = new List<DemoItem>();

        /// <summary>
        /// The names of the project's files, kept in the app's streaming assets.
        /// </summary>
        public List<string> Files { get; set; } = new List<string>();

        /// <summary>
        /// The project's presentation, or null.
        /// </summary>
        public RoomPresentation Presentation { get; set; }

        /// <summary>
        /// The count of items per kind, in the order the kinds first appear.
        /// </summary>
        public List<DemoAsset> Assets => Items.GroupBy(item => item.Kind).Select(group => new DemoAsset(group.Key, group.Count())).ToList();

        public ProjectModel ToProjectModel()
        {
            return new ProjectModel
            {
                Id = Id,
                Name = Name,
                Description = Description,
                LastViewedTime = LastViewedTime,
                ProjectType = ProjectType.LocalDemo,
                IsDemo = true
            };
        }

        /// <summary>
        /// New items for the project, each with its parent among the items listed before it and the
        /// values its Data gives; an item of an unknown kind is left out and logged.
        /// </summary>
        public List<Item> CreateItems()
        {
            var items = new List<Item>();
            foreach (var demoItem in Items)
            {
                var type = s_itemNamespaces.Select(ns => TypeResolver.Resolve($"{ns}.{demoItem.Kind}")).FirstOrDefault(t => t != null);
                if (type == null || !typeof(Item).IsAssignableFrom(type))
                {
                    Debug.LogError($"Demo project {Name}: unknown item kind {demoItem.Kind}");
                    continue;
                }

                var item = (Item)Activator.CreateInstance(type, new ItemId(demoItem.Id));
                item.Name = demoItem.Name;
                item.Location = new Vector3(demoItem.Location[0], demoItem.Location[1], demoItem.Location[2]);
                item.MD = demoItem.MD;
                item.Parent = items.FirstOrDefault(parent => parent.ItemId.Id == demoItem.Parent);
                if (item is Talneto.BaselineZ.Geology.Core.Objects.Core core)
                {
                    core.EndMD = demoItem.EndMD;
                    demoItem.Images?.ForEach(image => image.ItemId = demoItem.Id);
                    core.Images.AddRange(demoItem.Images ?? new List<CoreImage>());
                }

                if (demoItem.Data != null)
                {
                    JsonConvert.PopulateObject(demoItem.Data.ToString(), item);
                }

                items.Add(item);
            }

            return items;
        }
    }
}
