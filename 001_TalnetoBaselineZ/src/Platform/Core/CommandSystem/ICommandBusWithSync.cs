namespace Talneto.BaselineZ.Platform.Core.CommandSystem
{
    /// <summary>
    /// A command bus whose commands also reach the other participants of the session.
    /// </summary>
    public interface ICommandBusWithSync : ICommandBus
    {
    }
}
