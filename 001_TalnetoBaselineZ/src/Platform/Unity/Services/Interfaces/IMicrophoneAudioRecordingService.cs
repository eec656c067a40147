using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Records the microphone to a file and posts it on the project's timeline.
    /// </summary>
    public interface IMicrophoneAudioRecordingService
    {
        bool IsRecording { get; }

        Task<IRecordingResult> TryStartRecording();

        bool StopRecording(out IRecordingResult result);

        Task<PostModel> UploadRecordingToTimeline(IRecordingResult result, string description = "");
    }
}
