// Stand-in for the OpenXR plug-in (Unity, UnityEngine.XR.OpenXR): the loader connects to the runtime the
// host says is installed (OpenXRRuntime.SetRuntime); without one, initializing fails as it does on a
// machine with no OpenXR runtime.
using UnityEngine.XR.Management;

namespace UnityEngine.XR.OpenXR
{
    public static class OpenXRRuntime
    {
        private static string s_installedName, s_installedVersion;
        private static OpenXRLoader s_connected;

        /// <summary>The connected runtime's name, or "" while no OpenXR loader is initialized.</summary>
        public static string name => s_connected != null ? s_installedName : string.Empty;

        /// <summary>The connected runtime's version, or "" while no OpenXR loader is initialized.</summary>
        public static string version => s_connected != null ? s_installedVersion : string.Empty;

        /// <summary>Host-facing: the OpenXR runtime installed on this machine, e.g. "Oculus" or "Monado (Collabora)".</summary>
        public static void SetRuntime(string runtimeName, string runtimeVersion = "1.0.0")
        {
            s_installedName = runtimeName;
            s_installedVersion = runtimeVersion;
        }

        internal static bool Connect(OpenXRLoader loader)
        {
            if (string.IsNullOrEmpty(s_installedName)) return false;
            s_connected = loader;
            return true;
        }

        internal static void Disconnect(OpenXRLoader loader)
        {
            if (s_connected == loader) s_connected = null;
        }
    }

    public class OpenXRLoader : XRLoader
    {
        /// <summary>Where the loader is in its life; Initialize, Start, Stop and Deinitialize move it.</summary>
        public enum LoaderState { Uninitialized, InitializeAttempted, Initialized, StartAttempted, Started, StopAttempted, Stopped, DeinitializeAttempted }

        /// <summary>Stand-in: readable so the host can see what the manager did with the loader.</summary>
        public LoaderState currentLoaderState { get; private set; } = LoaderState.Uninitialized;

        public override bool Initialize()
        {
            if (currentLoaderState != LoaderState.Uninitialized) return true;
            currentLoaderState = LoaderState.InitializeAttempted;
            if (!OpenXRRuntime.Connect(this))
            {
                Debug.LogWarning("OpenXR loader: no OpenXR runtime is installed.");
                currentLoaderState = LoaderState.Uninitialized;
                return false;
            }
            currentLoaderState = LoaderState.Initialized;
            return true;
        }

        public override bool Start()
        {
            if (currentLoaderState != LoaderState.Initialized && currentLoaderState != LoaderState.Stopped) return currentLoaderState == LoaderState.Started;
            currentLoaderState = LoaderState.Started;
            return true;
        }

        public override bool Stop()
        {
            if (currentLoaderState != LoaderState.Started) return currentLoaderState == LoaderState.Stopped;
            currentLoaderState = LoaderState.Stopped;
            return true;
        }

        public override bool Deinitialize()
        {
            if (currentLoaderState == LoaderState.Uninitialized) return true;
            if (currentLoaderState == LoaderState.Started) Stop();
            OpenXRRuntime.Disconnect(this);
            currentLoaderState = LoaderState.Uninitialized;
            return true;
        }

        /// <summary>The stand-in's OpenXR loader loads no subsystems of its own.</summary>
        public override T GetLoadedSubsystem<T>() => null;
    }
}
