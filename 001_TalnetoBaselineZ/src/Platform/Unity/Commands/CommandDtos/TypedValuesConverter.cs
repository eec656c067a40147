using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Talneto.BaselineZ.Platform.Core.Utils;

namespace Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos
{
    /// <summary>
    /// Writes each value with the name of its type, so that it is read back as that type (an int
    /// stays an int).
    /// </summary>
    public class TypedValuesConverter : JsonConverter<object[]>
    {
        public override void WriteJson(JsonWriter writer, object[] value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value.Select(v => v == null ? null : new[] { v.GetType().FullName, v }));
        }

        public override object[] ReadJson(JsonReader reader, Type objectType, object[] existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            return JArray.Load(reader).Select(v => v.Type == JTokenType.Null ? null : v[1].ToObject(TypeResolver.Resolve((string)v[0]), serializer)).ToArray();
        }
    }
}
