using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Video;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.UIControls.Video
{
    /// <summary>
    /// Plays a video file or clip on its player.
    /// </summary>
    public class VideoController : MonoBehaviour
    {
        [SerializeField] private VideoPlayer m_videoPlayer;

        public void SetupPlayer(string fileName)
        {
            m_videoPlayer.url = fileName;
            m_videoPlayer.Play();
        }

        public void SetupPlayer(VideoClip clip)
        {
            m_videoPlayer.clip = clip;
            m_videoPlayer.Play();
        }

        /// <summary>
        /// Stops the player.
        /// </summary>
        public Task Dispose()
        {
            m_videoPlayer.Stop();
            return Task.CompletedTask;
        }
    }
}
