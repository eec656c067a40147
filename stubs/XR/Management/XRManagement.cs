// Stand-in for XR Plug-in Management (Unity, UnityEngine.XR.Management): the general settings' manager
// initializes the first of its loaders that succeeds and starts, stops and deinitializes it. There is
// no headset: the settings start with no loaders, so initializing finds no active loader until the
// host adds one (for example an OpenXRLoader with a runtime set on OpenXRRuntime).
using System.Collections.Generic;

namespace UnityEngine.XR.Management
{
    /// <summary>Brings an XR provider up and down. Each step reports whether it succeeded.</summary>
    public abstract class XRLoader : ScriptableObject
    {
        public virtual bool Initialize() => true;
        public virtual bool Start() => true;
        public virtual bool Stop() => true;
        public virtual bool Deinitialize() => true;

        /// <summary>The loaded subsystem of type T, or null.</summary>
        public abstract T GetLoadedSubsystem<T>() where T : class, ISubsystem;
    }

    public sealed class XRManagerSettings : ScriptableObject
    {
        private readonly List<XRLoader> m_Loaders = new List<XRLoader>();

        /// <summary>Adds a loader to try, as the project's XR settings list it.</summary>
        public bool TryAddLoader(XRLoader loader)
        {
            if (loader == null || m_Loaders.Contains(loader)) return false;
            m_Loaders.Add(loader);
            return true;
        }

        /// <summary>The loader that initialized, or null when none did (or none was tried).</summary>
        public XRLoader activeLoader { get; private set; }

        /// <summary>True from a successful initialization until DeinitializeLoader.</summary>
        public bool isInitializationComplete { get; private set; }

        /// <summary>Tries the loaders in order; the first whose Initialize succeeds becomes the active loader.</summary>
        public void InitializeLoaderSync()
        {
            if (activeLoader != null)
            {
                Debug.LogWarning("XR Management has already initialized an active loader in this scene. Please make sure to stop all subsystems and deinitialize the active loader before initializing a new one.");
                return;
            }

            foreach (var loader in m_Loaders)
            {
                if (loader != null && loader.Initialize())
                {
                    activeLoader = loader;
                    isInitializationComplete = true;
                    return;
                }
            }
            activeLoader = null;
        }

        public void StartSubsystems()
        {
            if (!isInitializationComplete)
            {
                Debug.LogWarning("Call to StartSubsystems without an initialized manager. Please make sure to wait for initialization to complete before calling this API.");
                return;
            }
            activeLoader?.Start();
        }

        public void StopSubsystems()
        {
            if (!isInitializationComplete)
            {
                Debug.LogWarning("Call to StopSubsystems without an initialized manager. Please make sure to wait for initialization to complete before calling this API.");
                return;
            }
            activeLoader?.Stop();
        }

        public void DeinitializeLoader()
        {
            isInitializationComplete = false;
            if (activeLoader == null) return;
            activeLoader.Deinitialize();
            activeLoader = null;
        }
    }

    /// <summary>
    /// The project's XR settings. Instance is made on first use with a manager that has no loaders,
    /// as a project without a configured XR provider has.
    /// </summary>
    public sealed class XRGeneralSettings : ScriptableObject
    {
        private static XRGeneralSettings s_instance;

        public static XRGeneralSettings Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = CreateInstance<XRGeneralSettings>();
                    s_instance.Manager = CreateInstance<XRManagerSettings>();
                }
                return s_instance;
            }
        }

        public XRManagerSettings Manager { get; set; }
    }
}
