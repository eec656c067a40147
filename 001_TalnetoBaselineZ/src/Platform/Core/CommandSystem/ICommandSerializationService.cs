using System;

namespace Talneto.BaselineZ.Platform.Core.CommandSystem
{
    /// <summary>
    /// Turns commands into text and back, by the name each command type is registered under.
    /// </summary>
    public interface ICommandSerializationService
    {
        void RegisterSerializer<TCommand>(string name);

        string Serialize(object command);

        object Deserialize(string text);
    }
}
