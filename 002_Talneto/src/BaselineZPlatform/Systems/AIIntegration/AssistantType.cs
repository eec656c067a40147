namespace Talneto.BaselineZPlatform.Systems.AIIntegration
{
    /// <summary>
    /// The AI service's general assistant, or the project's own assistant named by its key.
    /// </summary>
    public enum AssistantType
    {
        Default,
        Assistant
    }
}
