using UnityEngine;

namespace Assets.Talneto.BaselineZPlatform.Platform.Unity.Settings
{
    /// <summary>
    /// The message shown for a result of connecting or signing in, and its colour.
    /// </summary>
    public class ConnectionCase
    {
        public ConnectionCase(string message, Color messageColor)
        {
            Message = message;
            MessageColor = messageColor;
        }

        public string Message { get; }

        public Color MessageColor { get; }
    }
}
