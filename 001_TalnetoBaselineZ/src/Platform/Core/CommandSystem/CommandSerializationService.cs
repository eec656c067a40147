/*
 * Wraps each command in a JSON envelope that holds the name its type is registered under and the
 * command's own JSON, and turns such text back into an instance of the registered type. Two maps
 * are kept in step, name to type and type to name, and both are filled when the service is built.
 * Serialize and Deserialize share one settings object, so both directions agree on the format.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Talneto.BaselineZ.Platform.Unity.Application;

namespace Talneto.BaselineZ.Platform.Core.CommandSystem
{
    /// <summary>
    /// Writes a command as JSON with the name its type is registered under, and reads it back. The
    /// modules' serializers from AppCommandRegistration are registered when the service is created.
    /// </summary>
    public class CommandSerializationService : ICommandSerializationService
    {
        private readonly Dictionary<string, Type> m_types = new Dictionary<string, Type>();
        private readonly Dictionary<Type, string> m_names = new Dictionary<Type, string>();
        private readonly JsonSerializerSettings m_settings = BaselineZJsonSettings.CreateDefaultSettings();

        public CommandSerializationService()
        {
            AppCommandRegistration.RegisterSerializers(this);
        }

        public void RegisterSerializer<TCommand>(string name)
        {
            // Registering a name or type again overwrites its earlier entry. One type under two
            // names leaves both names reading to it, but only the later name is written.
            m_types[name] = typeof(TCommand);
            m_names[typeof(TCommand)] = name;
        }

        public string Serialize(object command)
        {
            // The lookup uses the exact runtime type, so a subclass of a registered command is not
            // found and throws.
            if (!m_names.TryGetValue(command.GetType(), out var name))
            {
                throw new InvalidOperationException($"No serializer for command {command.GetType().Name}");
            }

            return new JObject
            {
                ["Name"] = name,
                ["Command"] = JObject.Parse(JsonConvert.SerializeObject(command, m_settings))
            }.ToString(Formatting.None);
        }

        public object Deserialize(string text)
        {
            var message = JObject.Parse(text);
            var name = (string)message["Name"];
            // A missing or unregistered name throws instead of returning null.
            if (name == null || !m_types.TryGetValue(name, out var type))
            {
                throw new InvalidOperationException($"No serializer for command {name}");
            }

            return JsonConvert.DeserializeObject(message["Command"].ToString(), type, m_settings);
        }
    }
}
