/*
 * Event data carrying one message string; Message has a public setter, so it can be changed after
 * construction.
 */
using System;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Debug service event args.
    /// </summary>
    public class DebugServiceEventArgs : EventArgs
    {
        public string Message { get; set; }

        public DebugServiceEventArgs(string message)
        {
            Message = message;
        }
    }
}
