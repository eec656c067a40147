/*
 * Mutable outcome of one recording attempt; Filepath starts as an empty string rather than null.
 */
namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    public class RecordingResult : IRecordingResult
    {
        public bool            Failed { get; set; }
        public bool            Completed { get; set; }
        public string    Filepath { get; set; } = string.Empty;

    }

}
