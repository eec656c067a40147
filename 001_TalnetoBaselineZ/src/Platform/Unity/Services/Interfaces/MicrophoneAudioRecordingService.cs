/*
 * Records the local microphone stream to a file and uploads finished recordings to the active
 * project's timeline. TryStartRecording saves the Photon recorder's interest group and transmit
 * flag, sets them to group 255 with transmission on, and starts a SaveOutgoingStreamToFile writer
 * on the recorder's GameObject. StopRecording stops the writer, restores the saved settings unless
 * RestoreRecorderPreviousValues is off, and hands back the result marked Completed.
 * UploadRecordingToTimeline accepts only such a completed result, reads its file and posts it as
 * WAV audio. Only one recording can be active, because IsRecording and the active result are set
 * together on a successful start and cleared together on stop.
 */
using Assets.Talneto.BaselineZPlatform.Platform.Core.Cloud.Api.ContentTypes;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Unity.Microphone;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Photon.Voice.Unity;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Photon.Voice.Unity.UtilityScripts;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Provides registered user with the possibility to stream microphone audio to the server.
    /// </summary>
    public class MicrophoneAudioRecordingService : IMicrophoneAudioRecordingService
    {
        #region Private Members

        private IMicrophoneService                m_microphoneService;
        private IBaselineZCloudService            m_cloudService;

        /// <summary>
        /// Recorder settings captured at start and written back at stop, or at once if the start
        /// fails.
        /// </summary>
        private byte                              m_storedInterestGroup;
        private bool                              m_storedTransmitEnabled;

        /// <summary>
        /// Found or added on the recorder's GameObject at the first start, then reused for every
        /// later recording.
        /// </summary>
        private SaveOutgoingStreamToFile          m_writer;

        /// <summary>
        /// Every recording file is written to this folder, and the constructor empties it.
        /// </summary>
        private static string RecordingsFilePath = $"{UnityEngine.Application.persistentDataPath}/Recordings/";
        private IRecordingResult m_activeRecording;

        public IRecordingResult ActiveRecording
        {
            get { return m_activeRecording; }
        }

        #endregion

        #region Public Members

        public bool IsRecording { get; private set; }

        /// <summary>
        /// Public field; when it is false, StopRecording leaves the recorder in group 255 with
        /// transmission on.
        /// </summary>
        public bool RestoreRecorderPreviousValues = true;

        #endregion

        #region Constructors

        public MicrophoneAudioRecordingService(IMicrophoneService micService, IBaselineZCloudService cloudService)
        {
            m_microphoneService = micService;
            m_cloudService = cloudService;

            // Each new instance deletes files left in the recordings folder, so earlier recordings
            // do not carry over into it.
            ClearRecordingsFolder();
        }

        #endregion

        #region Public Methods

        public void ClearRecordingsFolder()
        {
            var directory = RecordingsFilePath;

            if (Directory.Exists(directory) == false)
                return;

            // Only files directly in the folder are deleted; subfolders and their contents stay.
            foreach (var file in Directory.GetFiles(directory))
            {
                File.Delete(file);
            }
        }

        public bool StopRecording(out IRecordingResult result)
        {
            result = null;

            if (IsRecording == false)
                return false;

            var recorder = m_microphoneService.GetRecorder;

            // The result is taken before the active recording is cleared below.
            result = ActiveRecording;

            if (RestoreRecorderPreviousValues)
            {
                recorder.InterestGroup = m_storedInterestGroup;
                recorder.TransmitEnabled = m_storedTransmitEnabled;
            }

            IsRecording = false;

            m_writer.StopWriting();

            // UploadRecordingToTimeline checks Completed before it reads the file.
            result.Completed = true;

            if (m_activeRecording != null)
            {
                m_activeRecording = null;
                return true;
            }

            return false;
        }

        private void InitWriter(Recorder recorder)
        {
            m_writer = recorder.gameObject.GetComponent<SaveOutgoingStreamToFile>();

            if (m_writer == null)
            {
                m_writer = recorder.gameObject.AddComponent<SaveOutgoingStreamToFile>();
                // Normally, if you use scene references to inject microphone service, this will not happen
                // .. but if you modify the way Photon components are added, you will have to manually add
                // all the required components to make this work properly
                DebugTools.LogWarning("Recordings require " + nameof(SaveOutgoingStreamToFile) + " component. It was missing but added.");
            }

            m_writer.Init(RecordingsFilePath);
        }

        public async Task<IRecordingResult> TryStartRecording()
        {
            var result = new RecordingResult();

            // Either flag blocks a second start; the caller gets a result marked Failed instead of
            // an exception.
            if (m_activeRecording != null || IsRecording)
            {
                DebugTools.LogError("already recording!");
                result.Failed = true;
                return result;
            }

            var recorder = m_microphoneService.GetRecorder;

            if (recorder == null)
            {
                DebugTools.LogError("Recorder not found!");
                result.Failed = true;
                return result;
            }

            // Saved before anything changes the recorder, so that both stop and a failed start can
            // put these values back.
            m_storedInterestGroup = recorder.InterestGroup;
            m_storedTransmitEnabled = recorder.TransmitEnabled;

            if (m_writer == null)
                InitWriter(recorder);

            // Called before the recorder settings change and before the new file is started.
            m_writer.StopWriting();

            recorder.InterestGroup = 255;
            recorder.TransmitEnabled = true;

            // When the writer has no voice parameters yet, the recorder is stopped and started
            // again before the writer begins.
            if (m_writer.HasVoiceParams == false)
            {
                recorder.StopRecording();
                recorder.StartRecording();
            }

            var beginRecordingResult = await m_writer.StartRecording();

            // On failure, IsRecording stays false and no recording is active, so another start may
            // be tried; the recorder gets its stored settings back.
            if (beginRecordingResult.Started == false)
            {
                recorder.InterestGroup = m_storedInterestGroup;
                recorder.TransmitEnabled = m_storedTransmitEnabled;
                result.Failed = true;
                return result;
            }

            // UploadRecordingToTimeline later reads the file at this writer-supplied path.
            result.Filepath = beginRecordingResult.Filepath;

            IsRecording = true;
            m_activeRecording = result;

            return result;
        }

        public async Task<PostModel> UploadRecordingToTimeline(IRecordingResult result, string description = "")
        {
            // An incomplete result returns null without touching the file.
            if (result.Completed == false)
            {
                DebugTools.LogError("Cannot upload incomplete recording result! Stop recording first.");
                return null;
            }

            PostModel model = null;

            try
            {
                var path = result.Filepath;

                var bytes = File.ReadAllBytes(path);
                // Only the text after the last backslash is kept, so C:\rec\a.wav becomes
                // recording_a.wav, while x/y/a.wav, which has no backslash, becomes
                // recording_x/y/a.wav.
                var filename = $"recording_{path.Split('\\').Last()}";

                // A missing file, a missing active project or a null model all throw here; the
                // exception is logged and null is returned.
                model = await m_cloudService.Projects.ActiveProject.PostFileWithMessage(filename, description, Audio.Wav, bytes);
                DebugTools.Log("posted: " + filename + " | " + model.Content);
            }
            catch (Exception ex)
            {
                DebugTools.LogError(ex.ToString());
            }

            return model;
        }

        #endregion


    }
}
