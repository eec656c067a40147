namespace Talneto.BaselineZPlatform.Systems.AIIntegration
{
    /// <summary>
    /// The AI service's answer to a question.
    /// </summary>
    public class AIResponse
    {
        public string Message { get; set; }
    }
}
