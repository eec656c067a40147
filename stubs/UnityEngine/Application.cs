// Stand-in for UnityEngine.Application (Unity engine): platform facts of this machine, the data path
// (a folder under the working directory), quitting and the log events.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, WindowsPlayer = 2, LinuxPlayer = 13, LinuxEditor = 16, Android = 11, IPhonePlayer = 8, WebGLPlayer = 17, OSXPlayer = 1 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event Action<bool> focusChanged;

        public static string persistentDataPath
        {
            get
            {
                var path = Path.Combine(Directory.GetCurrentDirectory(), "persistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The folder StreamingAssets beside the program, where the build puts the files it ships.</summary>
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        public static bool isFocused { get; internal set; } = true;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = string.Empty;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>True once Quit was called; the host ends its loop then.</summary>
        public static bool QuitRequested { get; private set; }

        public static void Quit() => Quit(0);

        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null)
            {
                foreach (Func<bool> handler in wantsToQuit.GetInvocationList())
                {
                    if (!handler()) return;
                }
            }
            QuitRequested = true;
            quitting?.Invoke();
        }

        public static void OpenURL(string url) => Debug.Log($"OpenURL: {url}");

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        internal static void RaiseFocus(bool focus)
        {
            isFocused = focus;
            focusChanged?.Invoke(focus);
        }
    }
}
