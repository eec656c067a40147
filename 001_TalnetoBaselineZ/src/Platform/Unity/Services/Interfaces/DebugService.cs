using System;
using Talneto.BaselineZ.Platform.Core.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    public class DebugService : IDebugService
    {
        #region Private Members

        private string m_message;
        #endregion

        #region Public events
        public event EventHandler<DebugServiceEventArgs> SendMessage;

        public string Message
        {
            get => m_message;
            // Every assignment raises SendMessage, even when the text is unchanged.
            set
            {
                m_message = value;
                SendMessage?.Invoke(this, new DebugServiceEventArgs(m_message));
            }
        }
        #endregion

        #region Interface Implementation

        /// <summary>
        /// Resets the service to its default values.
        /// </summary>
        public void Reset()
        {
            ResetToDefaults();
        }

        /// <summary>
        /// Sets all the variables used by the
        /// Interface to its default
        /// (serializable) values.
        /// </summary>
        public void ResetToDefaults()
        {
            // Writes the field directly, so a reset raises no SendMessage.
            m_message = string.Empty;
        }
        #endregion

    }
}
