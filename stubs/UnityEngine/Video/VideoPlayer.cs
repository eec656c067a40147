// Stand-in for Unity's VideoPlayer (UnityEngine.Video): plays a clip, or a file for the length its
// MP4 movie header (mvhd) gives, as the engine's time passes; draws nothing.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; set; }
    }

    public class VideoPlayer : Behaviour
    {
        public string url { get; set; }
        public VideoClip clip { get; set; }
        private float m_start = float.NaN;

        public double length { get; private set; }
        public double time => float.IsNaN(m_start) ? 0 : Math.Min(length, Time.time - m_start);
        public bool isPlaying => !float.IsNaN(m_start) && Time.time - m_start < length;

        public void Play()
        {
            length = clip != null ? clip.length : MovieLength(File.ReadAllBytes(url));
            m_start = Time.time;
        }

        public void Stop() => m_start = float.NaN;

        /// <summary>Seconds from the movie header: its duration over its time scale (0 without one).</summary>
        private static double MovieLength(byte[] data)
        {
            int at = Encoding.ASCII.GetString(data).IndexOf("mvhd", StringComparison.Ordinal);
            if (at < 0) return 0;
            bool wide = data[at + 4] == 1;
            int scale = at + (wide ? 24 : 16);
            return Number(data, scale + 4, wide ? 8 : 4) / (double)Number(data, scale, 4);
        }

        private static long Number(byte[] data, int start, int count)
        {
            long value = 0;
            for (int i = 0; i < count; i++) value = (value << 8) | data[start + i];
            return value;
        }
    }
}
