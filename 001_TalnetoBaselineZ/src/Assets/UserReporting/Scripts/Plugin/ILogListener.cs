using UnityEngine;

namespace Assets.UserReporting.Scripts.Plugin
{
    /// <summary>
    /// Receives the log messages that LogDispatcher passes on.
    /// </summary>
    public interface ILogListener
    {
        void ReceiveLogMessage(string logString, string stackTrace, LogType logType);
    }
}
