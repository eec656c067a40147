/*
 * A debug channel that is also an IService and an IDefaultable: a settable message, plus an event
 * carrying DebugServiceEventArgs.
 */
using System;
using Talneto.BaselineZ.Platform.Core.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// A debug message channel.
    /// </summary>
    public interface IDebugService : IService, IDefaultable
    {
        event EventHandler<DebugServiceEventArgs> SendMessage;

        string Message { get; set; }
    }
}
