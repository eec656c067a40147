using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Core.Utils;
using Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Sends steps that change the open project's items as synced commands, and applies them. An
    /// item's state is its JSON, in which the items it refers to are given by their id.
    /// </summary>
    public class ItemChangeService
    {
        private readonly IProjectService m_projectService;
        private readonly ICommandBusWithSync m_commandBus;
        private readonly CommandStackService m_commandStack;
        private readonly JsonSerializerSettings m_settings = BaselineZJsonSettings.CreateDefaultSettings();

        public ItemChangeService(IProjectService projectService, ICommandBusWithSync commandBus, CommandStackService commandStack)
        {
            m_projectService = projectService;
            m_commandBus = commandBus;
            m_commandStack = commandStack;
            m_settings.ObjectCreationHandling = ObjectCreationHandling.Replace;
            m_settings.TypeNameHandling = TypeNameHandling.Auto;
            m_settings.ContractResolver = new ItemReferences(this);
        }

        /// <summary>
        /// A copy to change, leaving the project's item as it is.
        /// </summary>
        public T Copy<T>(T item) where T : Item
        {
            return (T)Read(item.GetType().FullName, item.ItemId, JsonConvert.SerializeObject(item, m_settings));
        }

        /// <summary>
        /// The first "prefix N" that no item of the open project is named.
        /// </summary>
        public string NewName(string prefix)
        {
            int number = 1;
            while (m_projectService.Project.Items.Any(item => item.Name == $"{prefix} {number}"))
            {
                number++;
            }
            return $"{prefix} {number}";
        }

        /// <summary>
        /// Sends the step from before (null: a new item) to after (null: deleted).
        /// </summary>
        public Task Dispatch(Item before, Item after)
        {
            return Dispatch(new[] { before }.Where(i => i != null), new[] { after }.Where(i => i != null));
        }

        /// <summary>
        /// Sends the step between the states of the items; one that changes nothing is not sent.
        /// </summary>
        public Task Dispatch(IEnumerable<Item> before, IEnumerable<Item> after)
        {
            var command = new ItemsChangeCommandDto();
            foreach (var item in after.Concat(before).GroupBy(i => i.ItemId.Id).Select(g => g.First()))
            {
                command.Changes.Add(new ItemsChangeCommandDto.Change
                {
                    ItemId = item.ItemId,
                    Type = item.GetType().FullName,
                    Before = Write(before.FirstOrDefault(i => i.ItemId == item.ItemId)),
                    After = Write(after.FirstOrDefault(i => i.ItemId == item.ItemId))
                });
            }
            command.Changes.RemoveAll(change => change.Before == change.After);
            return command.Changes.Count == 0 ? Task.CompletedTask : m_commandBus.DispatchAsync(command);
        }

        /// <summary>
        /// Puts each item into its state after the step, then moves the command stack.
        /// </summary>
        public void Apply(ItemsChangeCommandDto command)
        {
            var project = m_projectService.Project;
            if (project == null)
            {
                return;
            }

            // Items whose parent the step also makes come after it (an undo makes them in reverse).
            var ids = command.Changes.Select(change => change.ItemId).ToList();
            foreach (var change in command.Changes.OrderBy(change => change.After != null && ids.Contains((string)JObject.Parse(change.After)["Parent"])))
            {
                var existing = Find(change.ItemId);
                if (change.After == null && existing != null)
                {
                    project.Remove(existing);
                }
                else if (existing != null)
                {
                    JsonConvert.PopulateObject(change.After, existing, m_settings);
                    m_projectService.ProjectViewModel.GetViewModel(change.ItemId)?.OnItemChanged();
                }
                else if (change.After != null)
                {
                    project.Add(Read(change.Type, change.ItemId, change.After));
                }
            }
            m_commandStack.Record(command);
        }

        private string Write(Item item) => item == null ? null : JsonConvert.SerializeObject(item, m_settings);

        private Item Read(string type, string id, string json)
        {
            var item = (Item)Activator.CreateInstance(TypeResolver.Resolve(type), new ItemId(id));
            JsonConvert.PopulateObject(json, item, m_settings);
            return item;
        }

        private Item Find(string id) => m_projectService.Project?.Items.FirstOrDefault(item => item.ItemId == id);

        /// <summary>
        /// Writes a property that holds another item as the item's id, and reads it back as the
        /// open project's item of that id.
        /// </summary>
        private class ItemReferences : DefaultContractResolver
        {
            private readonly ItemReference m_converter;

            public ItemReferences(ItemChangeService service) => m_converter = new ItemReference { Service = service };

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (typeof(Item).IsAssignableFrom(property.PropertyType))
                {
                    property.Converter = m_converter;
                }
                return property;
            }
        }

        private class ItemReference : JsonConverter
        {
            public ItemChangeService Service;

            public override bool CanConvert(Type objectType) => typeof(Item).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(((Item)value).ItemId.Id);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) => reader.Value is string id ? Service.Find(id) : null;
        }
    }
}
