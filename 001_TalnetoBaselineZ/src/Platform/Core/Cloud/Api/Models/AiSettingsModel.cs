using System;

namespace Talneto.BaselineZ.Platform.Core.Cloud.Api.Models
{
    /// <summary>
    /// A project's settings for the AI assistant.
    /// </summary>
    [Serializable]
    public class AiSettingsModel
    {
        /// <summary>
        /// The key of the project's own assistant; empty where it has none.
        /// </summary>
        public string AssistantKey { get; set; }
    }
}
