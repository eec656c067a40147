using System;

namespace Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos
{
    /// <summary>
    /// Values sent under a command id by the generic command data service.
    /// </summary>
    [Serializable]
    public class DataValueCommandDto
    {
        public string Id { get; set; }

        public object[] Value { get; set; }
    }
}
