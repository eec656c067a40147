/*
 * Builds the Json.NET settings used for serializing telegrams. Reference loops are skipped rather
 * than raising an error, and Unity Vector3 values go through a converter that writes and reads
 * them as objects with X, Y and Z properties.
 */
using Newtonsoft.Json;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json
{
    public static class BaselineZJsonSettings
    {
        public static JsonSerializerSettings CreateDefaultSettings()
        {
            // A new instance is returned on each call, so a caller can change it without affecting
            // others.
            JsonSerializerSettings newtonSoftSettings = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            };

            // For telegrams with Vector3
            newtonSoftSettings.Converters.Add(new Vector3Converter());
        
            return newtonSoftSettings;
        }

        /// <summary>
        /// Handles Vector3 explicitly, writing only its three components as an object.
        /// </summary>
        private class Vector3Converter : JsonConverter<Vector3>
        {
            public override void WriteJson(JsonWriter writer, Vector3 value, JsonSerializer serializer)
            {
                // The vector (1, 2.5, -3) is written as an object with X 1, Y 2.5 and Z -3.
                writer.WriteStartObject();
                writer.WritePropertyName("X");
                writer.WriteValue(value.x);
                writer.WritePropertyName("Y");
                writer.WriteValue(value.y);
                writer.WritePropertyName("Z");
                writer.WriteValue(value.z);
                writer.WriteEndObject();
            }

            public override Vector3 ReadJson(JsonReader reader, System.Type objectType, Vector3 existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // Expects the reader to be at a JSON object; the property lookups are
                // case-sensitive, so "x" will not match "X".
                JObject obj = JObject.Load(reader);
                return new Vector3(obj.Value<float>("X"), obj.Value<float>("Y"), obj.Value<float>("Z"));
            }
        }
    }
}
