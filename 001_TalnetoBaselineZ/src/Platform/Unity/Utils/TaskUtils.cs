using System;
using System.Threading;
using System.Threading.Tasks;

namespace Talneto.BaselineZ.Platform.Unity.Utils
{
    /// <summary>
    /// Task helpers.
    /// </summary>
    public static class TaskUtils
    {
        /// <summary>
        /// Waits the given seconds; a cancelled token ends the wait early without an exception.
        /// </summary>
        public static async Task WaitTime(float seconds, CancellationToken token = default)
        {
            try
            {
                await Task.Delay(TimeSpan.FromSeconds(Math.Max(0f, seconds)), token);
            }
            catch (TaskCanceledException)
            {
            }
        }
    }
}
