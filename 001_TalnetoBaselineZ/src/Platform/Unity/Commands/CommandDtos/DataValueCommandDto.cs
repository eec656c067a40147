using System;
using Newtonsoft.Json;

namespace Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos
{
    /// <summary>
    /// Values sent under a command id by the generic command data service.
    /// </summary>
    [Serializable]
    public class DataValueCommandDto
    {
        public string Id { get; set; }

        [JsonConverter(typeof(TypedValuesConverter))]
        public object[] Value { get; set; }
    }
}
