using System.Threading;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Networking
{
    /// <summary>
    /// One attempt to connect, join, leave or disconnect; interrupting it cancels its token so its
    /// waits end.
    /// </summary>
    public class PhotonConnectionAttempt
    {
        private readonly CancellationTokenSource m_cancellation = new CancellationTokenSource();

        public PhotonConnectionAttempt(AttemptType type, DescriptiveConnectionState state)
        {
            Type = type;
            State = state;
            StartTime = Time.time;
        }

        public AttemptType Type { get; }

        public DescriptiveConnectionState State { get; set; }

        public string Message { get; set; }

        public float StartTime { get; set; }

        /// <summary>
        /// The engine time the current step should end by, or -1.
        /// </summary>
        public float Timeout { get; private set; } = -1f;

        public bool IsFinished { get; private set; }

        public bool IsInterrupted { get; private set; }

        public bool Success { get; private set; }

        public CancellationToken Token => m_cancellation.Token;

        public void SetTimeout(float time)
        {
            Timeout = time;
        }

        public void Finish(bool success)
        {
            Success = success;
            IsFinished = true;
        }

        public void Interrupt()
        {
            IsInterrupted = true;
            m_cancellation.Cancel();
        }
    }
}
