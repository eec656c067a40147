namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// The outcome of a voice recording and the file it was written to.
    /// </summary>
    public interface IRecordingResult
    {
        bool Failed { get; set; }

        bool Completed { get; set; }

        string Filepath { get; set; }
    }
}
